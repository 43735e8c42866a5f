  /*
   * On each shot received, a random roll can flip the sign of the damage that is returned.
   */
  using System;
  using Alnetix.World.Configurations.Effects;
  using Microsoft.Xna.Framework.Graphics;
  using Alnetix.World.GameObjects;
  using Microsoft.Xna.Framework;
  using Alnetix.Sound;

  namespace Alnetix.World.Configurations.ConfigImpl {
      /// <summary>
      /// Ten percent chance to turn damage taken into energy.
      /// </summary>
      class ShieldOfLife : ClusterConfiguration, HasOnShotEffect {
          const string ACTIVATION_MESSAGE = "Shield of Life: Damage becomes energy";

          #region HasOnShotEffect Members

          public float OnShot(ControllerObject attacker, ControllerObject damageReceiver, Vector3 shotDirection, float originalDamage) {
              // Triggers when RandomHelper.Random(100) returns below 10; the damage is then
              // negated, so 25 becomes -25, and only a player receiver gets the on-screen message.
              if (RandomHelper.Random(100) < 10) {
                  if (damageReceiver.IsPlayer)
                      GameWorld.Player.DisplayMessage(ACTIVATION_MESSAGE);

                  return -originalDamage;
              } else
                  return originalDamage;
          }

          #endregion
      }
  }
