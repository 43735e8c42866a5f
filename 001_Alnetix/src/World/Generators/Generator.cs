/*
 * Base class for world generators that place objects relative to the moving player. It stores the
 * spawn limits and the player position at the last generation, and its static helpers produce
 * random positions, signed offsets and atom types. Subclasses implement GenerateLevel, ReloadLevel
 * and Update, and use HasTravelledFarEnough together with the PlayerPrevPosition setter to space
 * out generation passes.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using AlnetixUtil;
using Alnetix.World.GameObjects;
#endregion

namespace Alnetix.World.Generators
{
    abstract class Generator
    {
        #region Fields
        private int mMaxObjects;
        private int mGenerateRate;
        private Vector3 mPlayerPrevPosition;
        private float mDesiredRegenDist;

        /// <summary>
        /// Read once when the class is first used.
        /// </summary>
        protected static readonly int NUM_CONFIG_TYPES = ConfigTypeHelper.NumAtoms;
        protected static int RANDOM_GEN_RANGE = 300;
        #endregion

        public abstract void GenerateLevel();

        public abstract void ReloadLevel();

        public abstract void Update();

        /// <summary>
        /// Reads the player's position, so GameWorld.Player must already exist when any generator
        /// is constructed.
        /// </summary>
        protected Generator(int maxObjects, int generateRate, float desiredRegenDist)
        {
            this.mMaxObjects = maxObjects;
            this.mGenerateRate = generateRate;
            this.mDesiredRegenDist = desiredRegenDist;

            this.PlayerPrevPosition = GameWorld.Player.PlayerObject.Position;
        }

        #region Getters/Setters
        public int MaxObjects
        {
            get { return this.mMaxObjects; }
        }
        public int GenerateRate
        {
            get { return this.mGenerateRate; }
        }

        protected Vector3 PlayerPrevPosition
        {
            get { return this.mPlayerPrevPosition; }
            set { this.mPlayerPrevPosition = value; }
        }
        protected float DesiredRegenDist
        {
            get { return this.mDesiredRegenDist; }
        }
        #endregion

        #region Helper
        protected static Vector3 RandomVectorInRange(Vector3 pos, float range)
        {
            // Each axis gets an integer between the truncated bounds pos - range and pos + range.
            return new Vector3(
                RandomHelper.Random((int)(pos.X - range), (int)(pos.X + range)),
                RandomHelper.Random((int)(pos.Y - range), (int)(pos.Y + range)),
                RandomHelper.Random((int)(pos.Z - range), (int)(pos.Z + range)));
        }

        /// <summary>
        /// The result has a magnitude between offset and offset + range and a random sign, e.g.
        /// range 400 and offset 600 give a value from 600 to 1000 or from -1000 to -600.
        /// </summary>
        protected static float RandomRangeOffset(int range, int offset)
        {
            int dist = RandomHelper.Random(offset, offset + range);

            return RandomHelper.Random(2) == 0 ?
                dist :
                -dist;
        }

        /// <summary>
        /// One randomly chosen axis is pushed out to between visibleRange and removalRange, and the
        /// other two fall anywhere within plus or minus removalRange.
        /// </summary>
        protected static Vector3 RandomVectorOutsideRange(int visibleRange, int removalRange)
        {
            float outsideOffset = RandomRangeOffset(removalRange - visibleRange, visibleRange);
            float otherOffset1 = RandomHelper.Random(-removalRange, removalRange);
            float otherOffset2 = RandomHelper.Random(-removalRange, removalRange);

            switch (RandomHelper.Random(3))
            {
                case 0:
                    return new Vector3(outsideOffset, otherOffset1, otherOffset2);
                case 1:
                    return new Vector3(otherOffset2, outsideOffset, otherOffset1);
                default:
                    return new Vector3(otherOffset1, otherOffset2, outsideOffset);
            }
        }

        protected static ConfigType GetRandomConfigType()
        {
            // Only when RandomHelper.Random(10) returns 9 or more is a random atom type chosen;
            // otherwise the dimension's primary type is used.
            if (RandomHelper.Random(10) >= 9)
                return (ConfigType)RandomHelper.Random(NUM_CONFIG_TYPES);

            return GameWorld.Dimension.NewPrimaryType;
        }

        protected static ConfigType GetRandomModelType()
        {
            // ModelType need not equal ConfigType
            return GetRandomConfigType();
        }

        /// <summary>
        /// Gets the new position which the player is going to travel to,
        /// ahead of the player in the direction of its velocity.</summary>
        protected static Vector3 GetNewPosition()
        {
            return GetNewPosition(GameWorld.PlayerVisibleRange + RANDOM_GEN_RANGE / 2);
        }

        /// <summary>
        /// Returns a point generationRange units ahead of the player along its velocity.
        /// </summary>
        protected static Vector3 GetNewPosition(float generationRange)
        {
            ControllerObject player = GameWorld.Player.PlayerObject;

            // Hmm... this is probably due to frame delays or paused
            if (player.LinearVelocity == Vector3.Zero)
                return player.Position;

            return player.Position + Vector3.Normalize(player.LinearVelocity) * generationRange;
        }

        protected static Vector3 GetRandomGeneratePos(Vector3 center)
        {
            return center + RandomHelper.RandomVector3(RANDOM_GEN_RANGE);
        }

        protected bool HasTravelledFarEnough()
        {
            return HasTravelledFarEnough(this.mDesiredRegenDist);
        }

        /// <summary>
        /// The argument is compared with a squared distance: a value of 1400 is passed once the
        /// player has moved more than about 37.4 units.
        /// </summary>
        protected bool HasTravelledFarEnough(float rangeSquared)
        {
            // Check to see if the player has traveled far enough
            return Vector3.DistanceSquared(this.mPlayerPrevPosition, GameWorld.Player.PlayerObject.Position) 
                > rangeSquared;
        }
        #endregion
    }
}
