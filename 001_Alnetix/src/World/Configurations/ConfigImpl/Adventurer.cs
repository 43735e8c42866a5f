/*
 * Raises the wearer's forward thrust coefficient by 0.2 while equipped and takes the same 0.2 off
 * on unequip, so paired calls cancel.
 */
using Alnetix.World.Configurations.Effects;
using Alnetix.World.GameObjects;

namespace Alnetix.World.Configurations.ConfigImpl {
	class Adventurer : ClusterConfiguration, HasStatChangeEffect {
		public void OnEquipped(ControllerObject parent) {
			parent.ForwardThrustCoefficient += 0.2f;
		}

		public void OnUnequipped(ControllerObject parent) {
			parent.ForwardThrustCoefficient -= 0.2f;
		}
	}
}
