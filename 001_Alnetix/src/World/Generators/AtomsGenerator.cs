/*
 * Spawns free atoms ahead of the player as it moves, spending one unit of the dimension's
 * remaining energy per atom and holding back once enough free atoms exist. It builds on the
 * distance and random-position helpers of Generator and adds each atom to the physics engine.
 */
using Alnetix.World.GameObjects;
using Alnetix.World.Physics;
using AlnetixUtil;
using Microsoft.Xna.Framework;

namespace Alnetix.World.Generators
{
    class AtomsGenerator : Generator
    {
        const int MAX_ATOMS = 7;
        const int INITIAL_ATOMS = 10;
        const int GENERATE_RATE = 1;
        const int REGENERATE_DISTANCE = 700;

        private Dimension mDimension;

        /// <summary>
        /// The regeneration threshold scales with the difficulty enum value, and
        /// HasTravelledFarEnough compares it with a squared distance.
        /// </summary>
        public AtomsGenerator(DifficultyLevel difficulty) : base(MAX_ATOMS, GENERATE_RATE, REGENERATE_DISTANCE * (int)difficulty)
        {
            this.mDimension = GameWorld.Dimension;
        }

        #region Methods
        public sealed override void GenerateLevel()
        {
        }

        public sealed override void ReloadLevel()
        {
            /* NOTHING HAPPENS **/
        }

        private void GenerateFreeAtom(Vector3 position)
        {
            Atom atom = new Atom(null, GetRandomConfigType(), position);
            GameWorld.PhysicsEngine.Add(atom);
        }

        public sealed override void Update()
        {
            // Check to see if we have more than the maximum number of free atoms in the world
            if (GameWorld.PhysicsEngine.FreeAtomsCount > MaxObjects ||
                !HasTravelledFarEnough())
                return;

            // 600 + 300 / 2 gives 750 by default, cut to 225 once the energy ratio passes 0.9.
            float generationRange = GameWorld.PlayerVisibleRange + Generator.RANDOM_GEN_RANGE / 2;

            if (GameWorld.Dimension.EnergyRatio > 0.9f)
                generationRange *= 0.3f;

            Vector3 newPlayerPosition = GetNewPosition(generationRange);
            for (int i = 0; i < GenerateRate; i++)
            {
                // Each atom costs one energy unit; generation stops when less than one remains.
                if (mDimension.NewRemainingEnergy < 1) break;
                mDimension.NewRemainingEnergy -= 1;
                GenerateFreeAtom(GetRandomGeneratePos(newPlayerPosition));
            }

            // Updated only after a generation pass, so distance builds up from the last spawn
            // point.
            PlayerPrevPosition = GameWorld.Player.PlayerObject.Position;
        }
        #endregion
    }
}
