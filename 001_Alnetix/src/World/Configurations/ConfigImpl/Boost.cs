/*
 * Turns the controller object's Boost state on while this configuration is equipped, and off again
 * when it is unequipped.
 */
using Alnetix.World;
using Alnetix.World.Configurations.Effects;
using Alnetix.World.GameObjects;
using AlnetixUtil;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Alnetix.World.Configurations.ConfigImpl
{
    class Boost : ClusterConfiguration, HasStatChangeEffect
    {
        public void OnEquipped(ControllerObject parent)
        {
            parent.SetState(ControllerObjectState.Boost, true);
        }

        public void OnUnequipped(ControllerObject parent)
        {
            parent.SetState(ControllerObjectState.Boost, false);
        }
    }
}
