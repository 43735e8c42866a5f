using Microsoft.Xna.Framework;

namespace Alnetix.World.GameObjects.Weapons
{
    /// <summary>
    /// One of the six shots of the AstroWar weapon. It starts on its corner of the hexagon around
    /// the shooter and flies like a FixedPointShot to the shot position shared by the six, so that
    /// they meet there.
    /// </summary>
    class AstroBullet : FixedPointShot
    {
        #region ctors

        /// <summary>
        /// Creates the shot. The caller adds the offset to its position.
        /// </summary>
        /// <param name="parent">Parent object of this shot</param>
        /// <param name="weaponProperty">Properties of the weapon</param>
        /// <param name="offset">Offset of the shot's corner from the shooter</param>
        /// <param name="shotPosition">The aimed point the six shots meet at</param>
        /// <param name="life">Milliseconds to reach the shot position</param>
        public AstroBullet(ControllerObject parent, WeaponProperty weaponProperty,
            Vector3 offset, Vector3 shotPosition, float life)
            : base(parent, weaponProperty, offset, shotPosition, life)
        {
        }

        #endregion
    }
}
