/*
 * While equipped, scales the parent's WeaponCostCoeff by 0.75, and unequipping divides by the same
 * factor. A coefficient of 1.0 goes to 0.75 and back to 1.0.
 */
using Alnetix.World.Configurations;
using Alnetix.World.Configurations.Effects;
using Alnetix.World.GameObjects;


namespace Alnetix.World.Configurations.ConfigImpl
{
    class Efficiency : ClusterConfiguration, HasStatChangeEffect
    {

        public void OnEquipped(ControllerObject parent)
        {
            parent.WeaponCostCoeff *= .75f;
        }

        public void OnUnequipped(ControllerObject parent)
        {
            parent.WeaponCostCoeff /= .75f;
        }
    }
}
