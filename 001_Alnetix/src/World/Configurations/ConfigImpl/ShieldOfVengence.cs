/*
 * On a shot, a roll of 5 in 100 turns the shot back. Damage is called on the damage receiver with
 * the attacker and the full original damage, and 0 is returned in place of it. Otherwise the
 * original damage passes through unchanged.
 */
using System;
using Microsoft.Xna.Framework;
using Alnetix.World.Configurations;
using Alnetix.World.Configurations.Effects;
using Alnetix.World.GameObjects;


namespace Alnetix.World.Configurations.ConfigImpl
{
    class ShieldOfVengence : ClusterConfiguration, HasOnShotEffect
    {
        private const string ACTIVATION_MESSAGE = "Shield Of Vengence: Damage reflected";

        public float OnShot(ControllerObject attacker, ControllerObject damageReceiver, Microsoft.Xna.Framework.Vector3 shotDirection, float originalDamage)
        {
            //5% chance when this happens
            if (RandomHelper.Random(100) < 5)
            {
                // Random(100) yields 0 to 99, so only rolls of 0 to 4 reach here. Only a player
                // attacker gets the message.
                if (attacker.IsPlayer) //feedback on the player's side
                    GameWorld.Player.DisplayMessage(ACTIVATION_MESSAGE);
                damageReceiver.Damage(attacker, originalDamage);
                return 0;
            }
            else
                return originalDamage;

        }
    }
}
