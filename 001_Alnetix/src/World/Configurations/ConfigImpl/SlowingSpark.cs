/*
 * Gun configuration whose hits slow the receiver down; OnHit leaves both power values unchanged
 * and shows its activation message only when the attacker is the player.
 */
using Alnetix.World.Configurations.Effects;

namespace Alnetix.World.Configurations.ConfigImpl
{
    internal class SlowingSpark : GunConfig, HasHitEffect
    {
        #region File Scope Constants
        private const string ACTIVATION_MESSAGE = "Slowing Shot: Movement slow down";
        #endregion

        #region Implementation of HasHitEffect
        public void OnHit(World.GameObjects.ControllerObject attacker, World.GameObjects.ControllerObject damageReceiver, ref float offensePower, ref float defensePower)
        {
            if (attacker.IsPlayer)
            {
                GameWorld.Player.DisplayMessage(ACTIVATION_MESSAGE);
            }
            damageReceiver.Slowing();
        }
        #endregion

    }
}
