/*
 * Counts draw calls reported via IncrementDrawCalls; once Update has summed over a second of game
 * time, the count becomes FrameRate and restarts.
 */
#region Using Statements
using Microsoft.Xna.Framework;

#endregion

namespace Alnetix
{
    class FrameRateCalculator
    {
        #region Fields

        private int mNumDrawCalls;
        private float mElapsed, mFrameRate;

        #endregion

        #region Functionality

        public float FrameRate
        {
            get { return mFrameRate; }
        }

        public void IncrementDrawCalls()
        {
            mNumDrawCalls++;
        }

        public void Update(GameTime gameTime)
        {
            mElapsed += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (mElapsed > 1000f)
            {
                mFrameRate = mNumDrawCalls;
                mNumDrawCalls = 0;
                // Subtracting keeps the overshoot: 1016 ms leaves 16 ms toward the next window.
                mElapsed -= 1000f;
            }
        }

        #endregion
    }
}
