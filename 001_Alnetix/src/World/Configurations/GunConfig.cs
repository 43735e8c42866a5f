using Alnetix.World.Configurations.Effects;

namespace Alnetix.World.Configurations
{
    /// <summary>
    /// Configuration of a gun cluster. Its gun effect gives the molecule a Weapon of GunType,
    /// which fires when the molecule fires.
    /// </summary>
    class GunConfig : ClusterConfiguration, HasGunEffect
    {
        private AlnetixUtil.WeaponType mGunType;

        /// <summary>
        /// The weapon type of the gun, set from the item description.
        /// </summary>
        public AlnetixUtil.WeaponType GunType
        {
            get { return mGunType; }
            set { mGunType = value; }
        }
    }
}
