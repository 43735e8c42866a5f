using Alnetix.World.Configurations.Effects;
using Alnetix.World.GameObjects;

namespace Alnetix.World.Configurations.ConfigImpl
{
    /// <summary>
    /// Journeyman core
    /// Overall boosts of the ship
    /// </summary>
    class Journeyman : ClusterConfiguration, HasStatChangeEffect
    {
        #region Methods
        /// <summary>
        /// Constructor
        /// </summary>
        public Journeyman() : base() {}

        #region HasEffect method
        /// <summary>
        /// Boosts speed
        /// </summary>
        public void OnEquipped(ControllerObject parent)
        {
            // Additive: each equip adds 0.05 to both thrust coefficients.
            parent.ForwardThrustCoefficient += 0.05f;
            parent.SideThrustCoefficient += 0.05f;
        }

        /// <summary>
        /// Boosts speed off
        /// </summary>
        public void OnUnequipped(ControllerObject parent)
        {
            // Removes exactly what OnEquipped added, so equip and unequip must stay paired, or the
            // boost is lost or stacks.
            parent.ForwardThrustCoefficient -= 0.05f;
            parent.SideThrustCoefficient -= 0.05f;
        }
        #endregion

        #endregion
    }
}
