using System.Collections.Generic;
using Alnetix.Persistence;

namespace Alnetix.World.Generators
{
    /// <summary>
    /// Holds one generator of each kind (atoms, clouds, enemies and free energy) and passes the
    /// level calls on to all of them. Like the generators, it can only be built once the player
    /// exists and is placed.
    /// </summary>
    class GeneratorEngine
    {
        #region Fields
        private List<Generator> mGenerators = new List<Generator>();
        private FreeEnergyGenerator mFreeEnergyGenerator;
        #endregion

        #region Initialization
        public GeneratorEngine(DifficultyLevel difficulty, SavedGame savedGame)
        {
            mFreeEnergyGenerator = new FreeEnergyGenerator(difficulty, savedGame);

            mGenerators.Add(new AtomsGenerator(difficulty));
            mGenerators.Add(new CloudGenerator());
            mGenerators.Add(new EnemiesGenerator(difficulty));
            mGenerators.Add(mFreeEnergyGenerator);
        }
        #endregion

        #region Getters
        public FreeEnergyGenerator FreeEnergyGenerator
        {
            get { return mFreeEnergyGenerator; }
        }
        #endregion

        #region Generating and Reloading Level
        /// <summary>
        /// Fills a new level.
        /// </summary>
        public void GenerateLevel()
        {
            mGenerators.ForEach(generator => generator.GenerateLevel());
        }

        /// <summary>
        /// Fills the level again after a dimension shift.
        /// </summary>
        public void ReloadLevel()
        {
            mGenerators.ForEach(generator => generator.ReloadLevel());
        }
        #endregion

        #region Update Function
        /// <summary>
        /// Lets each generator add objects around the player as it travels.
        /// </summary>
        public void Update()
        {
            mGenerators.ForEach(generator => generator.Update());
        }
        #endregion
    }
}
