using System;
using Microsoft.Xna.Framework;

namespace Alnetix
{
    /// <summary>
    /// A helper class that generates a random vector. Used during generation of miscellaneous objects.
    /// </summary>
    public static class RandomHelper
    {
        #region variables

        /// <summary>
        /// One shared System.Random serves every caller, so calls must come from one thread at a
        /// time.
        /// </summary>
        static Random gRandomizer = new Random();

        #endregion

        #region public static methods

        /// <summary>
        /// Works in steps of 1/10000. Next excludes its upper bound, so rangeM = range + 1 makes
        /// +range reachable. Example: range 2 draws integers in [-20000, 20000], which gives [-2,
        /// 2].
        /// </summary>
        private static Vector3 RandomV(int range)
        {
            range *= 10000;
            int rangeM = range + 1;
            return (new Vector3(Random(-range, rangeM),
                                Random(-range, rangeM),
                                Random(-range, rangeM))) / 10000;
        }
        /// <summary>
        /// Rejection sampling keeps only cube samples inside the sphere of radius range, so the
        /// result is uniform in the ball. Range 0 returns the zero vector at once.
        /// </summary>
        public static Vector3 RandomVector3(int range)
        {
            int rMult = range * range;
            Vector3 toReturn = RandomV(range);
            while (toReturn.LengthSquared() > rMult)
            {
                toReturn = RandomV(range);
            }
            return toReturn;
        }

        /// <summary>
        /// Generates a random vector that is normalized and scaled to given range.
        /// </summary>
        public static Vector3 RandomNormalizedVector3(float range)
        {
            return RandomNormalizedVector3() * range;
        }

        /// <summary>
        /// Generates a random normalized vector
        /// </summary>
        public static Vector3 RandomNormalizedVector3()
        {
            Vector3 toNormalize = Vector3.Normalize(RandomVector3(1));
            while (toNormalize.X == 0 && toNormalize.Y == 0 && toNormalize.Z == 0)
            {
                toNormalize = Vector3.Normalize(RandomVector3(1));
            }
            return toNormalize;
        }


        /// <summary>
        /// Returns a randomly generated orbit around the given center.
        /// </summary>
        /// <param name="r">radius</param>
        /// <returns>orbit object</returns>
        public static World.Clusters.Orbit RandomOrbit(float r, Vector3 ctr)
        {
            // The cluster sits at distance r from ctr, and axis points from the cluster back to
            // the center.
            Vector3
                cluster = ctr + RandomNormalizedVector3(r),
                axis = Vector3.Normalize(ctr - cluster),
                up = RandomNormalizedVector3();
            // Subtracting the projection onto axis leaves up perpendicular to the orbit axis.
            up = Vector3.Normalize(up - axis * Vector3.Dot(up, axis));
            return new World.Clusters.Orbit(cluster, ctr, up, r);
        }

        #endregion



        /// <summary>
        /// Get a randomized integer
        /// </summary>
        /// <param name="min">minimum value returnable of the randomized integer</param>
        /// <param name="max">maximum value returnable of the randomized integer</param>
        public static int Random(int min, int max)
        {
            // Next(min, max) excludes max: Random(0, 100) returns 0..99.
            return gRandomizer.Next(min, max);
        }
        /// <summary>
        /// Get a randomized float
        /// </summary>
        /// <param name="min">minimum value returnable of the randomized float</param>
        /// <param name="max">maximum value returnable of the randomized float</param>
        public static float RandomFloat(float min, float max)
        {
            // Result lies in [min, max).
            return (float)gRandomizer.NextDouble() * (max - min) + min;
        }


        /// <summary>
        /// Get a randomized integer
        /// </summary>
        /// <param name="max">maximum value returnable of the randomized integer</param>
        public static int Random(int max)
        {
            // Returns 0..max-1; throws if max is negative.
            return gRandomizer.Next(max);
        }

        /// <summary>
        /// Determines if a random value in [0, 1) is less than a chance.
        /// </summary>
        public static bool ChanceOf(double chance)
        {
            return gRandomizer.NextDouble() < chance;
        }

    }
}
