/*
 * Turns the wearer's Calm state on when this configuration is equipped and off again when it is
 * unequipped.
 */
using Alnetix.World.Configurations.Effects;
using Alnetix.World.GameObjects;

namespace Alnetix.World.Configurations.ConfigImpl {
	class Calm : ClusterConfiguration, HasStatChangeEffect {
		public void OnEquipped(ControllerObject parent) {
			parent.SetState(ControllerObjectState.Calm, true);
		}

		public void OnUnequipped(ControllerObject parent) {
			parent.SetState(ControllerObjectState.Calm, false);
		}
	}
}
