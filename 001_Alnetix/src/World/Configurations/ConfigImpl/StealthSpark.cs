/*
 * A hit has a 30 in 100 chance (Random(100) below 30, so 0 to 29) to zero the receiver's
 * defensePower through the ref parameter. When it fires, a player attacker is shown a message.
 */
using System;
using Alnetix.World.GameObjects;


namespace Alnetix.World.Configurations.ConfigImpl
{
    class StealthSpark : GunConfig, Effects.HasHitEffect
    {
        private const string ACTIVATION_MESSAGE = "Stealth Shot: Defense ignored";

        public void OnHit(ControllerObject attacker, ControllerObject damageReceiver, ref float offensePower, ref float defensePower)
        {
            //30% chance when this happens
            if (RandomHelper.Random(100) < 30)
            {
                if (attacker.IsPlayer) //feedback on the player's side
                    GameWorld.Player.DisplayMessage(ACTIVATION_MESSAGE);
                defensePower = 0;
            }
        }
    }
}
