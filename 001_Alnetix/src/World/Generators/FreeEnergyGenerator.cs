#region Using Statements
using Alnetix.Persistence;
using Alnetix.World.Particles;
using Microsoft.Xna.Framework;

#endregion

namespace Alnetix.World.Generators
{
    /// <summary>
    /// A type of generator that is used for a 2-D game. Generates energy particles
    /// onto the surface of level.
    /// </summary>
    class FreeEnergyGenerator : Generator
    {
        #region Fields

        private const int MAX_ENERGY_PARTICLES = 200;
        private const int ENERGY_GENERATE_RATE = 1;
        private const int REGENERATE_DISTANCE = 300;

        private Dimension mDimension;     //A pointer to player's current dimension

        #endregion

        #region Initialization

        public FreeEnergyGenerator(DifficultyLevel difficulty, SavedGame savedGame)
            : base(MAX_ENERGY_PARTICLES, ENERGY_GENERATE_RATE, (int)difficulty * REGENERATE_DISTANCE)
        {
            mDimension = GameWorld.Dimension;
        }

        #endregion

        #region Generating and Reloading Level

        public sealed override void GenerateLevel()
        {
            //Free energy generator does not need level generation
        }

        public sealed override void ReloadLevel()
        {
            //Free energy generator does not need level reloading
        }

        /// <summary>
        /// Generates a single random energy particle at the given position
        /// </summary>
        /// <param name="position">Specified position</param>
        private void GenerateEnergyParticle(Vector3 position)
        {
            // Each particle spends one unit of the dimension's remaining energy, so the loop in
            // Update stops once it drops below 1.
            mDimension.NewRemainingEnergy--;
            GameWorld.ParticlesEngine.AddEnergyParticle(position, Vector3.Zero);
        }

        #endregion

        #region Update Function

        /// <summary>
        /// Generates new energy particles around the player when needed
        /// </summary>
        public sealed override void Update()
        {
            //Check whether there are too many energy particles on the level or
            //whether player has not travelled far enough for a regeneration
            if (EnergyParticle.CurrEnergyParticleCount >= MAX_ENERGY_PARTICLES || !HasTravelledFarEnough())
                return;

            float maxGenerateRange = GameWorld.PlayerVisibleRange + RANDOM_GEN_RANGE / 2;

            //If player is almost at full energy, shrink the generation range
            if (GameWorld.Dimension.EnergyRatio > 0.9f)
                maxGenerateRange *= 0.3f;

            // Above 90% energy the range is cut to 30%, e.g. a 1000-unit range becomes 300, so new
            // particles appear much closer to the player.
            Vector3 genCenter = GetNewPosition(maxGenerateRange);
            for (int i = 0; i < ENERGY_GENERATE_RATE; i++)
            {
                //Do not generate RemainingEnergy amount of particles if not enough energy
                if (mDimension.NewRemainingEnergy < 1)
                    break;

                GenerateEnergyParticle(GetRandomGeneratePos(genCenter));
            }

            // Reached only after a batch is attempted. An early return leaves the old position, so
            // travelled distance keeps adding up until generation is allowed again.
            PlayerPrevPosition = GameWorld.Player.PlayerObject.Position;
        }

        #endregion
    }
}
