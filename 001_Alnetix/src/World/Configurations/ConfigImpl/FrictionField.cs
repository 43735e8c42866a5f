/*
 * Cluster configuration that slows objects in its gravity field. Entering lowers the forward and
 * side thrust coefficients by 0.3, and the GravFieldSlowMove flag keeps this from stacking.
 * Leaving clears the flag and adds the 0.3 back.
 */
namespace Alnetix.World.Configurations.ConfigImpl
{
    using Alnetix.World.Configurations.Effects;
    using Alnetix.World.GameObjects;

    /// <summary>
    /// Exerts bias backward force
    /// </summary>
    class FrictionField : ClusterConfiguration, HasEnterGravFieldEffect
    {
        #region HasEnterGravFieldEffect member

        public void OnEnterGravityField(ControllerObject enemy)
        {
            // Applied only when the flag is off, so repeated entries cost 0.3 once: 1.0 becomes
            // 0.7 and stays there.
            if (!enemy.GetState(ControllerObjectState.GravFieldSlowMove))
            {
                enemy.ForwardThrustCoefficient -= 0.3f;
                enemy.SideThrustCoefficient    -= 0.3f;
            }

            enemy.SetState(ControllerObjectState.GravFieldSlowMove, true);
        }

        public void OnLeaveGravityField(ControllerObject enemy)
        {
            bool oldStateSet = enemy.GetState(ControllerObjectState.GravFieldSlowMove);
            enemy.SetState(ControllerObjectState.GravFieldSlowMove, false);

            // Restores only when the flag was set before and reads cleared now, so a leave with no
            // matching entry adds nothing.
            if (oldStateSet && !enemy.GetState(ControllerObjectState.GravFieldSlowMove))
            {
                enemy.ForwardThrustCoefficient  += 0.3f;
                enemy.SideThrustCoefficient     += 0.3f;
            }
        }

        #endregion
    }
}
