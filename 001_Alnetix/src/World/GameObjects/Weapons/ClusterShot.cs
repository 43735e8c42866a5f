/*
 * A bullet that flies as a normal Bullet for a fixed number of updates, then bursts into four
 * HomingShot bullets aimed at the same target, spawned at its current position in random
 * directions.
 */
using Alnetix.World.Clusters;
using AlnetixUtil;
using Microsoft.Xna.Framework;
using Alnetix.World.Particles;

namespace Alnetix.World.GameObjects.Weapons {
    class ClusterShot : Bullet {
        DisposableGameObject target;
        int lifeTimer = 60;

        public ClusterShot(ControllerObject parent, WeaponProperty weaponProperty, Vector3 direction, DisposableGameObject target)
            : base(parent, weaponProperty, direction) {
            this.target = target;
        }

        protected override sealed void Dispose(bool isDisposing) {
            target = null;
            base.Dispose(isDisposing);
        }

        public override sealed void Update() {
            base.Update();
            if (target == null || this.ParentController.NeedRemoval)
                return;
            // The countdown runs only while a target exists and the firing controller is kept, so
            // after 60 counted updates the shot removes itself, plays its sound and adds four
            // homing shots to the physics engine.
            if (--lifeTimer == 0) {
                NeedRemoval = true;
                Sound.SoundEngine.Play(WeaponType.ClusterShot, this.Position, Actor.LinearVelocity);
                WeaponProperty wp = Weapon.GetWeaponProperty(WeaponProperty.WeaponType);
                for (int i = 0; i < 4; i++) {
                    HomingShot bullet = new HomingShot(ParentController, wp, RandomHelper.RandomNormalizedVector3(10), target);
                    bullet.Position = this.Position;
                    GameWorld.PhysicsEngine.Add(bullet);
                }
            }
        }
    }
}
