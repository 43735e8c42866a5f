/*
 * Cluster configuration whose only effect is to switch the owner's Miracle state on while it is
 * equipped.
 */
using Alnetix.World.Configurations.Effects;
using Alnetix.World.GameObjects;
using Alnetix.World.Particles;
using Inputs;
using Microsoft.Xna.Framework;
using ClusterType = AlnetixUtil.ClusterType;

namespace Alnetix.World.Configurations.ConfigImpl
{
	internal class Miracle : ClusterConfiguration, HasStatChangeEffect
	{
		#region Public Methods and Operators

		/// <summary>
		/// Equip sets the flag and unequip clears it, so calls must come in pairs for the state to
		/// match.
		/// </summary>
		public void OnEquipped(ControllerObject parent)
		{
			parent.SetState(ControllerObjectState.Miracle, true);
		}

		public void OnUnequipped(ControllerObject parent)
		{
			parent.SetState(ControllerObjectState.Miracle, false);
		}

		#endregion
	}
}
