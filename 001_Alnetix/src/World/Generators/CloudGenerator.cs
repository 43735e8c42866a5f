/*
 * Seeds cloud particles around the player when a level is generated. As the player moves, it tops
 * them up, using the base Generator's distance tracking to decide when.
 */
using System;
using AlnetixUtil;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Alnetix.Graphics;
using Alnetix.World.Particles;

namespace Alnetix.World.Generators
{
    class CloudGenerator : Generator
    {
        #region constants
        const int MAX_CLOUD_PARTICLES = 3000;
        /// <summary>
        /// The number seeded at level start, and also the count above which Update stops adding
        /// clouds.
        /// </summary>
        const int INITIAL_PARTICLES = 100;
        const int CLOUD_GENERATE_RATE = 1;
        const int REGENERATE_DISTANCE = 1500;
        #endregion

        #region ctors

        public CloudGenerator()
            : base(MAX_CLOUD_PARTICLES, CLOUD_GENERATE_RATE, REGENERATE_DISTANCE)
        {
        }

        #endregion



	    #region game services

        public sealed override void GenerateLevel()
        {
            for (int i = 0; i < INITIAL_PARTICLES; i++)
                GenerateCloud(RandomVectorInRange(GameWorld.Player.PlayerObject.Position, GameWorld.PlayerVisibleRange));
        }

        public sealed override void ReloadLevel()
        {
        }

        void GenerateCloud(Vector3 position)
        {
            // Each cloud gets a jittered position from GetRandomGeneratePos and a random integer
            // from 120 to 299.
            GameWorld.ParticlesEngine.AddCloudParticle(GetRandomGeneratePos(position), RandomHelper.Random(120, 300), true);
        }

        public sealed override void Update()
        {
            if (!HasTravelledFarEnough())
                return; //don't re-generate if not far enough
            // While more than 100 cloud particles are alive, no new ones are added.
            if (CloudParticle.NumParticle > INITIAL_PARTICLES)
                return;
            var pos = GetNewPosition();
            for (int i = 0; i < GenerateRate; i++)
                GenerateCloud(GetRandomGeneratePos(pos));
            // Records the player's spot so that the next distance check measures from here.
            PlayerPrevPosition = GameWorld.Player.PlayerObject.Position;
        }

        #endregion
    }
}
