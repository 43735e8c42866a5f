/*
 * Halves a shot's damage when its normalized direction points 90 degrees or more away from the
 * receiver's forward direction, and otherwise returns the damage unchanged. It also shows a
 * message when the halving applies to the player.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Alnetix.Graphics;
using Alnetix.World;
using Alnetix.World.GameObjects.Weapons;
using Alnetix.World.GameObjects;
using Alnetix.World.Configurations.Effects;


namespace Alnetix.World.Configurations.ConfigImpl
{
    internal class RearGuard : ClusterConfiguration, HasOnShotEffect
    {
        private const string ACTIVATION_MESSAGE = "Rear Guard: Damage reduced";


        public float OnShot(ControllerObject attacker, ControllerObject damageReceiver,
            Vector3 shotDirection, float originalDamage)
        {
            // A zero-length shot direction normalizes to NaN, so the comparison fails and full
            // damage applies.
            if (Vector3.Dot(Vector3.Normalize(shotDirection), damageReceiver.ForwardDirection) <= 0)
            {
                if (damageReceiver.IsPlayer)
                    GameWorld.Player.DisplayMessage(ACTIVATION_MESSAGE);

                return originalDamage / 2;
            }
            else
                return originalDamage;
        }
    }
}
