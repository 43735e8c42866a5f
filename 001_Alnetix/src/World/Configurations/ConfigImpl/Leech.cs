using Alnetix.Graphics;
using Alnetix.World.GameObjects;


namespace Alnetix.World.Configurations.ConfigImpl
{
    /// <summary>
    /// A game object helper to "leech" health from an object.
    /// </summary>
    class Leech
    {
        ControllerObject mParent, mHost;
        int mTimer = 600;

        #region ctors

        public Leech(ControllerObject parent, ControllerObject host)
        {
            this.mParent = parent;
            this.mHost = host;
        }
        #endregion

        #region game services

        /// <summary>
        /// Returns true when the leech should be removed: either side is flagged, or 600 drain
        /// frames have passed. Because of short-circuiting, the timer counts down only while both
        /// sides are alive.
        /// </summary>
        public bool UpdateAndRemove()
        {
            if ((mParent.NeedRemoval || mHost.NeedRemoval || mTimer-- <= 0))
            {
                return true; //remove this
            }
            // Drain stops at 1, so the leech alone never takes the host below 1 health.
            if (mHost.Health > 1)
            {
                mHost.Health--; //take 1 damage every frame
                mParent.Health++; //give 1 health every frame
            }
            return false;
        }
        #endregion
    }
}
