  /*
   * Multiplies the parent's weapon power coefficient by 1.2 while the configuration is equipped
   * and reverses that on unequip.
   */
  using Alnetix.World.Configurations.Effects;
  using Microsoft.Xna.Framework.Graphics;
  using Alnetix.World.GameObjects;
  using Microsoft.Xna.Framework;

  namespace Alnetix.World.Configurations.ConfigImpl {
      class Overpower : ClusterConfiguration, HasStatChangeEffect {
          #region HasStatChangeEffect Members

          public void OnEquipped(ControllerObject parent) {
              parent.WeaponPowerCoeff *= 1.2f;
          }

          /// <summary>
          /// Dividing by the same factor undoes the multiply, e.g. 1.0 goes to 1.2 and back to 1.0.
          /// </summary>
          public void OnUnequipped(ControllerObject parent) {
              parent.WeaponPowerCoeff /= 1.2f;
          }

          #endregion
      }
  }
