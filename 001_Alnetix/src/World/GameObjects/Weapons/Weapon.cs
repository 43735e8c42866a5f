using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Alnetix.World.Particles;

using Microsoft.Xna.Framework.Graphics;
using Bnoerj.Winshoked;

namespace Alnetix.World.GameObjects.Weapons
{
    /// <summary>
    /// Per-kind tuning record. All times count calls to Weapon.Update, since each call lowers a
    /// counter by one. This is a mutable struct, so setting a property on a copy never changes the
    /// entry stored in the weapon table.
    /// </summary>
    struct WeaponProperty
    {
        /// <summary>
        /// The cool down time after shooting this weapon
        /// </summary>
        private int mCoolDownTime;

        /// <summary>
        /// The delay before the weapon starts to launch the projectiles.
        /// This value allows to sync the launching with a particular sound.
        /// The user input is always ignored during it.
        /// </summary>
        private int mDelayStartupTime;

        /// <summary>
        /// The delay during which the user input is ignored 
        /// after the weapon has been launched.
        /// </summary>
        private int mDelayStopTime;

        /// <summary>
        /// Energy cost 
        /// </summary>
        private int mEnergyCost;
        
        /// <summary>
        /// Weapon power for a titan
        /// </summary>
        private float mPower;

        /// <summary>
        /// The weapon type
        /// </summary>
        private AlnetixUtil.WeaponType mWeaponType;

        /// <summary>
        /// Create a new weapon property.
        /// </summary>
        /// <param name="weaponType"></param>
        /// <param name="coolDownTime"></param>
        /// <param name="delayStartupTime"></param>
        /// <param name="delayStopTime"></param>
        /// <param name="energyCost"></param>
        /// <param name="power"></param>
        public WeaponProperty(AlnetixUtil.WeaponType weaponType, int coolDownTime,
            int delayStartupTime, int delayStopTime, int energyCost, float power)
        {
            mCoolDownTime = coolDownTime;
            mDelayStartupTime = delayStartupTime;
            mDelayStopTime = delayStopTime;
            mEnergyCost = energyCost;
            mPower = power;
            mWeaponType = weaponType;
        }

        /// <summary>
        /// Get or set cool down time
        /// </summary>
        public int CoolDownTime
        {
            get { return mCoolDownTime; }
            set { mCoolDownTime = value; }
        }

        /// <summary>
        /// Get or set delay startup time
        /// </summary>
        public int DelayStartupTime
        {
            get { return mDelayStartupTime; }
            set { mDelayStartupTime = value; }
        }

        /// <summary>
        /// Get or set stop delay time
        /// </summary>
        public int DelayStopTime
        {
            get { return mDelayStopTime; }
            set { mDelayStopTime = value; }
        }

        /// <summary>
        /// Get or set energy cost
        /// </summary>
        public int EnergyCost
        {
            get { return mEnergyCost; }
            set { mEnergyCost = value; }
        }

        /// <summary>
        /// Get or set weapon power
        /// </summary>
        public float Power
        {
            get { return mPower; }
            set { mPower = value; }
        }

        /// <summary>
        /// Get or set weapon type
        /// </summary>
        public AlnetixUtil.WeaponType WeaponType
        {
            get { return mWeaponType; }
            set { mWeaponType = value; }
        }
    }

    /// <summary>
    /// Represent a weapon.
    /// </summary>
    internal class Weapon
    {
        /// <summary>
        /// Parameterless fire routine picked per weapon type. It reads its direction, target and
        /// aim from the weapon's fields at the moment it is called.
        /// </summary>
        private delegate void FireHelper();

        /// <summary>
        /// To quickly get the number of weapon type.
        /// </summary>
        private static readonly Type gTypeOfWeaponType;
        /// <summary>
        /// Number of values in the weapon type enum, which is also the length of the property
        /// table.
        /// </summary>
        public static readonly int gWeaponTypeCount;

        /// <summary>
        /// Descriptor of all weapons.
        /// </summary>
        static WeaponProperty[] WEAPON_PROPERTIES;

        /// <summary>
        /// Appropriate fire method chosen at construction.
        /// </summary>
        private FireHelper mFireHelper = null;

        /// <summary>
        /// Weapon type of this weapon.
        /// </summary>
        private AlnetixUtil.WeaponType mWeaponType;

        /// <summary>
        /// Its parent.
        /// </summary>
        private ControllerObject mParent;

        /// <summary>
        /// Normalized vector with shooting direction.
        /// </summary>
        private Vector3 mShootDirection;

        /// <summary>
        /// Cool down. > 0 if the weapon has just been launched.
        /// </summary>
        private int mCoolDown;

        /// <summary>
        /// Internal delay time. See property description for details.
        /// </summary>
        private int mDelayStartupTime;

        /// <summary>
        /// Internal delay time. See property description for details.
        /// </summary>
        private int mDelayStopTime;

        /// <summary>
        /// True if the weapon is ready and 
        /// has to launch the stuffs when there is no cooldown etc.
        /// </summary>
        private bool mIsShooting;

        /// <summary>
        /// Create the weapon properties for each weapon
        /// </summary>
        static Weapon()
        {
            gTypeOfWeaponType = typeof(AlnetixUtil.WeaponType);
            gWeaponTypeCount = Enum.GetValues(gTypeOfWeaponType).Length;
            // The table is indexed by the enum value cast to int, so the enum values must run from
            // 0 to count - 1 with no gaps. An enum value with no AddWeapon call keeps an
            // all-default entry with zero cooldown, zero delays, zero cost and zero power.
            WEAPON_PROPERTIES = new WeaponProperty[gWeaponTypeCount];

            // Arguments are cooldown, startup delay, stop delay, energy cost and power. The order
            // of these calls does not matter because each one writes to the slot of its own enum
            // value.
            AddWeapon(AlnetixUtil.WeaponType.AlnetixShot, 160, 0, 0, 1000, 1500);
            AddWeapon(AlnetixUtil.WeaponType.AstroWarShot, 80, 30, 0, 200, 100);
            AddWeapon(AlnetixUtil.WeaponType.Basic, 20, 0, 0, 20, 10);
            AddWeapon(AlnetixUtil.WeaponType.Beam, 120, 20, 30, 500, 200);
            AddWeapon(AlnetixUtil.WeaponType.BlobLegacyShot, 100, 0, 0, 600, 1200);
            AddWeapon(AlnetixUtil.WeaponType.PrismShot, 120, 0, 30, 200, 300);
            AddWeapon(AlnetixUtil.WeaponType.BulletShield, 30, 0, 0, 20, 50);
            AddWeapon(AlnetixUtil.WeaponType.ClusterShot, 120, 20, 20, 400, 100);
            AddWeapon(AlnetixUtil.WeaponType.Fangs, 120, 20, 0, 500, 150);
            AddWeapon(AlnetixUtil.WeaponType.FireShot, 150, 30, 20, 800, 800);
            AddWeapon(AlnetixUtil.WeaponType.Fuzzle, 80, 0, 0, 50, 800);
            AddWeapon(AlnetixUtil.WeaponType.FurdoomShot, 100, 0, 0, 200, 600);
            AddWeapon(AlnetixUtil.WeaponType.HexShot, 60, 0, 0, 200, 20);
            AddWeapon(AlnetixUtil.WeaponType.HomingShot, 75, 0, 0, 200, 10);
            AddWeapon(AlnetixUtil.WeaponType.LeechShot, 50, 0, 0, 150, 0);
            // Omega13 only fires when the parent's Health is above 4999 times its cost
            // coefficient.
            AddWeapon(AlnetixUtil.WeaponType.Omega13, 100, 50, 0, 4999, 500);
            AddWeapon(AlnetixUtil.WeaponType.RapidFire, 5, 0, 0, 20, 10);
            AddWeapon(AlnetixUtil.WeaponType.RapidHex, 15, 0, 0, 200, 20);
            AddWeapon(AlnetixUtil.WeaponType.RapidTri, 10, 0, 0, 100, 20);
            AddWeapon(AlnetixUtil.WeaponType.RestiboShot, 100, 0, 0, 500, 1000);
            AddWeapon(AlnetixUtil.WeaponType.RazorShot, 100, 0, 0, 500, 700);
            AddWeapon(AlnetixUtil.WeaponType.SeekShot, 50, 0, 0, 100, 60);
            // A startup delay of 2 still holds the parent in place, but it is too short to reach
            // the charge-up effects in Fire, which need more than 5.
            AddWeapon(AlnetixUtil.WeaponType.SlowingShot, 60, 2, 0, 80, 20);
            AddWeapon(AlnetixUtil.WeaponType.StealthShot, 20, 0, 0, 30, 50);
            AddWeapon(AlnetixUtil.WeaponType.StunShot, 100, 2, 0, 100, 20);
            AddWeapon(AlnetixUtil.WeaponType.TornadoShot, 40, 0, 0, 200, 300);
            AddWeapon(AlnetixUtil.WeaponType.Triangular, 30, 0, 0, 100, 20);
            AddWeapon(AlnetixUtil.WeaponType.TwinShot, 25, 0, 0, 50, 10);
        }

        /// <summary>
        /// Create a weapon and add it to the discription
        /// </summary>
        /// <param name="weaponType">Weapon Type</param>
        /// <param name="coolDownTime">Cooldown after launch</param>
        /// <param name="delayStartUpTime">Delay before launch</param>
        /// <param name="delayStopTime">Delay after launch</param>
        /// <param name="energyCost">Energy cost when using omega</param>
        private static void AddWeapon(AlnetixUtil.WeaponType weaponType, int coolDownTime, int delayStartUpTime, int delayStopTime, int energyCost, float power)
        {
            // A second AddWeapon call for the same type overwrites the earlier entry.
            WEAPON_PROPERTIES[(int)weaponType] = new WeaponProperty(weaponType, coolDownTime, delayStartUpTime, delayStopTime, energyCost, power);
        }

        /// <summary>
        /// Create a new weapon
        /// </summary>
        public Weapon(ControllerObject parent, AlnetixUtil.WeaponType weaponType)
        {
            mParent = parent;
            // This goes through the property setter so the fire routine is chosen together with
            // the type.
            WeaponType = weaponType;
        }

        /// <summary>
        /// Get or set weapon type
        /// Also assign the fire method
        /// </summary>
        public AlnetixUtil.WeaponType WeaponType
        {
            get { return mWeaponType; }
            set
            {
                mWeaponType = value;
                // Only the fire routine is cached here. Cooldown, delays and cost are read from
                // the table for the current type on each use. If the type changes while a shot is
                // pending, that shot fires with the new type's routine and cost.
                switch (mWeaponType)
                {
                    case AlnetixUtil.WeaponType.AlnetixShot :  mFireHelper = FireAlnetix; break;
                    case AlnetixUtil.WeaponType.AstroWarShot : mFireHelper = FireAstroShot; break;
                    case AlnetixUtil.WeaponType.Beam : mFireHelper = FireBeam; break;
                    case AlnetixUtil.WeaponType.BlobLegacyShot : mFireHelper = FireBlob; break;
                    case AlnetixUtil.WeaponType.BulletShield : mFireHelper = FireBulletShield; break;
                    case AlnetixUtil.WeaponType.ClusterShot : mFireHelper = FireClusterShot; break;
                    case AlnetixUtil.WeaponType.Fangs : mFireHelper = FireFangs; break;
                    case AlnetixUtil.WeaponType.FireShot : mFireHelper = FireFireShot; break;
                    case AlnetixUtil.WeaponType.Fuzzle : mFireHelper = FireFuzzle; break;
                    case AlnetixUtil.WeaponType.FurdoomShot : mFireHelper = FireFurdoom; break;
                    case AlnetixUtil.WeaponType.HexShot : mFireHelper = FireHex; break;
                    case AlnetixUtil.WeaponType.HomingShot : mFireHelper = FireHoming; break;
                    case AlnetixUtil.WeaponType.LeechShot : mFireHelper = FireLeechShot; break;
                    case AlnetixUtil.WeaponType.Omega13 : mFireHelper = FireOmega; break;
                    case AlnetixUtil.WeaponType.PrismShot : mFireHelper = FirePrism; break;
                    case AlnetixUtil.WeaponType.RapidFire : mFireHelper = FireRapid; break;
                    // RapidHex reuses the Hex pattern, so it also plays the Hex sound and uses a
                    // life of 16.
                    case AlnetixUtil.WeaponType.RapidHex : mFireHelper = FireHex; break;
                    // RapidTri reuses the Triangular pattern and plays the Triangular sound. Its life
                    // comes out as 16 rather than 8, because the life check there only matches
                    // Triangular.
                    case AlnetixUtil.WeaponType.RapidTri : mFireHelper = FireTriangular; break;
                    case AlnetixUtil.WeaponType.RazorShot : mFireHelper = FireRazor; break;
                    case AlnetixUtil.WeaponType.RestiboShot : mFireHelper = FireRestibo; break;
                    case AlnetixUtil.WeaponType.SeekShot : mFireHelper = FireSeeker; break;
                    case AlnetixUtil.WeaponType.SlowingShot : mFireHelper = FireSlowingShot; break;
                    case AlnetixUtil.WeaponType.StealthShot : mFireHelper = FireStealthShot; break;
                    case AlnetixUtil.WeaponType.StunShot : mFireHelper = FireStunShot; break;
                    case AlnetixUtil.WeaponType.TornadoShot : mFireHelper = FireTornado; break;
                    case AlnetixUtil.WeaponType.Triangular : mFireHelper = FireTriangular; break;
                    case AlnetixUtil.WeaponType.TwinShot : mFireHelper = FireTwinShot; break;
                    // Basic has no case of its own, so it lands here. So does any enum value added
                    // later without a case.
                    default : mFireHelper = FireBasic; break;
                }
            }
        }

        /// <summary>
        /// Get or set cool down
        /// </summary>
        private int CoolDown
        {
            get { return mCoolDown; }
            set { mCoolDown = value; }
        }

        /// <summary>
        /// Get max cool down of appropriate weapon
        /// </summary>
        private int MaxCoolDown
        {
            // An out-of-range type value throws IndexOutOfRangeException in this getter and in the
            // ones below.
            get { return WEAPON_PROPERTIES[(int)mWeaponType].CoolDownTime; }
        }

        /// <summary>
        /// Get max delay startup time
        /// </summary>
        private int MaxDelayStartupTime
        {
            get { return WEAPON_PROPERTIES[(int)mWeaponType].DelayStartupTime; }
        }

        /// <summary>
        /// Get max delay stop time
        /// </summary>
        private int MaxDelayStopTime
        {
            get { return WEAPON_PROPERTIES[(int)mWeaponType].DelayStopTime; }
        }

        /// <summary>
        /// Get the properties of used weapon
        /// </summary>
        private WeaponProperty CurrentProperty
        {
            // Returns a copy of the table entry, so changes made to it do not persist.
            get { return WEAPON_PROPERTIES[(int)mWeaponType]; }
        }

        /// <summary>
        /// Set the object to launch in the next update
        /// </summary>
        /// <param name="direction"></param>
        public void Fire(Vector3 direction)
        {
            // check if the weapon is already cool down
            if (CoolDown > 0)
            {
                // Only the cooldown blocks a new request. The stop delay does not, although it
                // keeps stopping the parent.
                return;
            }

            // Check if we are not already shooting and if there is something to shoot
            if (mIsShooting == false)
            {
                // While a shot is pending, later calls are ignored entirely, including their
                // direction. The first accepted direction is the one that gets fired.
                mIsShooting = true;
                mShootDirection = Vector3.Normalize(direction);
                // With a startup delay of 0, the next Update fires at once. With N, the parent is
                // stopped for N updates and the shot leaves on the Nth one.
                mDelayStartupTime = MaxDelayStartupTime;

                // Charge-up particles appear only for startup delays above 5. In the current table
                // these are AstroShot, Beam, ClusterShot, Fangs, FireShot and Omega13.
                if (MaxDelayStartupTime > 5)
                {
                    // Only Beam and ClusterShot play their sound at charge time, and neither of
                    // their fire routines plays it again. The other charged weapons play their
                    // sound when they launch.
                    switch (WeaponType)
                    {
                        case AlnetixUtil.WeaponType.Beam :
                            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.Beam, mParent.Position, mParent.LinearVelocity);
                            break;
                        case AlnetixUtil.WeaponType.ClusterShot:
                            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.ClusterShot, mParent.Position, mParent.LinearVelocity);
                            break;
                    }

                    ParticlesEngine pe = GameWorld.ParticlesEngine;

                    // Nb of particle
                    int nb = RandomHelper.Random(50, 100);
                    for (int i = 0; i < nb; i++)
                    {
                        pe.AddChargeUpParticle(mParent,
                            Color.White,                 // Color
                            RandomHelper.Random(200, 800), // Size
                            RandomHelper.RandomVector3(8), // Offset ref position
                            RandomHelper.Random(200),      // Speed
                            RandomHelper.Random(400, 600));// Life
                    }
                }
            }
        }

        /// <summary>
        /// Get weapon property from its type
        /// </summary>
        /// <param name="weaponType"></param>
        /// <returns></returns>
        public static WeaponProperty GetWeaponProperty(AlnetixUtil.WeaponType weaponType)
        {
            // Returns a copy, so setters on the result do not alter the table.
            return WEAPON_PROPERTIES[(int)weaponType];
        }

        /// <summary>
        /// Fire a bullet (type of helper)
        /// </summary>
        /// <param name="bullet"></param>
        private void Fire(Bullet bullet)
        {
            // Every projectile-launching routine funnels through here. A projectile exists in the
            // world only once it is added to the physics engine.
            GameWorld.PhysicsEngine.Add(bullet);
        }

        /// <summary>
        /// Append an atomic bombe
        /// </summary>
        private void FireAlnetix()
        {
            // speed of bullet
            AlnetixBullet alnetix = new AlnetixBullet(mParent, CurrentProperty, 150 * mShootDirection);
            Fire(alnetix);

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.AlnetixShot, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// Append 6 bullets sticked to the constructor sides
        /// </summary>
        private void FireAstroShot()
        {
            WeaponProperty weapon = CurrentProperty;

            // The aimed position is retrieved once to synch aiming and shooting
            Vector3 shotPosition = GetShotPosition();

            for (int i = 0; i < 6; i++)
            {
                float angle = i * (float)Math.PI * 2 / 6;
                // Before the transform, the offsets are the six points of a unit circle at 60
                // degree steps in local XY, lifted to Z = 1, then scaled by 10. Each one therefore
                // has length 10·√2, about 14.1.
                Vector3 offset = 10 * Vector3.Transform(new Vector3(
                    GameEngine.Cos(angle),
                    GameEngine.Sin(angle),
                    1.0f), mParent.Orientation);

                AstroBullet astroBullet = new AstroBullet(mParent, weapon, offset, shotPosition, 8.0f);
                // The same offset is passed to the bullet and also added to its start position, so
                // each bullet begins on its own corner of the hexagon.
                astroBullet.Position += offset;
                Fire(astroBullet);
            }

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.AstroWarShot, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// Append a basic bullet, because it's simpler (if the parser broke).
        /// </summary>
        private void FireBasic()
        {
            // speed of bullet
            Bullet bullet = new Bullet(mParent, CurrentProperty, 200*mShootDirection);
            Fire(bullet);

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.Basic, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// Append a big eraser, as well as particles.
        /// </summary>
        private void FireBeam()
        {
            // Between 200 and 500 trail particles are spread evenly over 1000 units of the shot
            // line. For example, 250 particles are spaced 4 units apart, and the last one sits at
            // 996.
            int nbBullets = RandomHelper.Random(200, 500);
            Vector3 offset = mShootDirection * 1000 / nbBullets;
            Vector3 start = mParent.WeaponPosition;
            Color color = ColorMap.GetModelColor(mParent.ConfigType);

            for (int i = 0; i < nbBullets; ++i)
            {
                GameWorld.ParticlesEngine.AddTrailParticle(
                    start + offset * i,
                    color,  // Color
                    2000,   // Size
                    500);   // Life
            }

            // The damaging part is 20 big bullets, each moving at speed 30. They are placed 30
            // units apart from 30 out to 600 along the shot direction.
            for (int i = 0; i < 20; ++i)
            {
                Bullet b = new Bullet(
                    mParent, CurrentProperty, 30 * mShootDirection,
                    Bullet.gBigBulletShape,
                    false
                );
                b.Position += (i + 1) * 30 * mShootDirection;
                Fire(b);
            }
        }

        /// <summary>
        /// Append a bullet that enlarges and explodes into drops.
        /// </summary>
        private void FireBlob()
        {
            BlobBullet blob = new BlobBullet(mParent, CurrentProperty, 100 * mShootDirection);
            Fire(blob);

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.BlobLegacyShot, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// Append a bullet shield.
        /// </summary>
        private void FireBulletShield()
        {
            BulletShield tmpBulletShield = new BulletShield(mParent, CurrentProperty, Vector3.Zero);
            Fire(tmpBulletShield);

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.BulletShield, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// Append a cluster shot into a given direction.
        /// </summary>
        private void FireClusterShot()
        {
            // This routine runs after Update has already charged the energy and started the
            // cooldown. If no target is found, that cost is still spent and nothing is launched.
            // Fangs, Homing and Seeker behave the same way.
            var target = AcquireTarget();
            if (target == null)
            {
                return;
            }

            // The initial speed is only 5 along the shot direction. The target is handed to the
            // ClusterShot itself.
            var tmp = new ClusterShot(mParent, CurrentProperty, 5 * mShootDirection, target);
            Fire(tmp);
        }

        /// <summary>
        /// Append 6 fangs.
        /// </summary>
        private void FireFangs()
        {
            var target = AcquireTarget();
            if(target == null)
            {
                return;
            }

            for (int i = 0; i < 6; ++i)
            {
                float angle = i * (float)Math.PI * 2 / 6;
                Vector3 offset = 2 * Vector3.Transform(new Vector3(
                    GameEngine.Cos(angle),
                    GameEngine.Sin(angle),
                    1.0f), mParent.Orientation);

                var fang = new FangUnit(mParent, CurrentProperty, offset, target);
                fang.Position += offset;
                Fire(fang);
            }

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.Fangs, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// Append a rocket.
        /// </summary>
        private void FireFireShot()
        {
            var tmpFireShot = new FireShot(mParent, CurrentProperty, 200 * mShootDirection);
            Fire(tmpFireShot);

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.FireShot, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// Append a fairy fuzzle.
        /// </summary>
        private void FireFuzzle()
        {
            // The random value is cast straight to ParticleType, so reordering that enum changes
            // which sprites this range yields.
            StaticBillboardBullet bullet = new StaticBillboardBullet(
                mParent,
                CurrentProperty,
                150 * mShootDirection,
                (ParticleType)RandomHelper.Random(26, 30),
                0.0f
            );

            Fire(bullet);

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.Fuzzle, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// Append a sheet of beams.
        /// </summary>
        private void FireFurdoom()
        {
            // The shot is the red noodle (NonAdditiveAnimated3) when it heads to the parent's right
            // and the blue one (NonAdditiveAnimated4) otherwise.
            // A shot exactly along the forward axis, where the dot product is 0, counts as blue.
            AnimatedBillboardBullet bullet = new AnimatedBillboardBullet(
                mParent,
                CurrentProperty,
                200 * mShootDirection,
                (Vector3.Dot(mShootDirection, mParent.RightDirection) > 0)
                    ? ParticleType.NonAdditiveAnimated3
                    : ParticleType.NonAdditiveAnimated4
            );
            bullet.AnimatedSpeed = 0.1f;

            Fire(bullet);

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.FurdoomShot, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// Like fires, but new bullets re-create each sources and the lasers are shorter.
        /// </summary>
        private void FireHex()
        {
            WeaponProperty weapon = CurrentProperty;

            // The aimed position is retrieved once to synch aiming and shooting
            Vector3 shotPosition = GetShotPosition();
            // This routine serves only Hex and RapidHex, so this test is never true here and life is
            // always 16.
            float life = (WeaponType == AlnetixUtil.WeaponType.Triangular) ? 8 : 16;

            for (int i = 0; i < 6; i++)
            {
                float angle = i * (float)Math.PI * 2 / 6;
                Vector3 offset = 2 * Vector3.Transform(new Vector3(
                    GameEngine.Cos(angle),
                    GameEngine.Sin(angle),
                    1.0f), mParent.Orientation);

                FixedPointShot fixedBullet = new FixedPointShot(mParent, weapon, offset, shotPosition, life);
                fixedBullet.Position += offset;
                Fire(fixedBullet);
            }

            // RapidHex shares this routine, so it also plays the Hex sound.
            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.HexShot, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// Append a homing shot
        /// </summary>
        private void FireHoming()
        {
            DisposableGameObject target = AcquireTarget();
            if (target == null)
            {
                return;
            }

            // The launch velocity is 10 along the parent's up direction, not along the shot
            // direction. The target is passed to the HomingShot.
            Bullet bullet = new HomingShot(mParent, CurrentProperty, 10*mParent.UpDirection, target);
            Fire(bullet);

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.HomingShot, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// Append a simple bullet.
        /// </summary>
        private void FireLeechShot()
        {
            // speed of bullet
            Bullet bullet = new Bullet(mParent, CurrentProperty, 200 * mShootDirection);
            Fire(bullet);

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.LeechShot, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// Activate Omega 13.
        /// </summary>
        private void FireOmega()
        {
            // Energy is still charged for this weapon, but nothing is added to the physics engine.
            GameWorld.ActivateOmega13();
            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.Omega13, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// Append a beautiful butterfly.
        /// </summary>
        private void FirePrism()
        {
            DynamicBillboardBullet bullet = new DynamicBillboardBullet(
                mParent,
                CurrentProperty,
                200 * mShootDirection,
                ParticleType.Butterfly1
            );

            Fire(bullet);

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.PrismShot, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// Clever bullets that so fast you won't see them.
        /// </summary>
        private void FireRapid()
        {
            // speed of bullet
            Bullet bullet = new Bullet(mParent, CurrentProperty, 300 * mShootDirection);
            Fire(bullet);

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.RapidFire, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// Append a straight laser curve!
        /// </summary>
        private void FireRazor()
        {
            // Construct 4 points of a Bezier curve
            Vector3[] p = new Vector3[4];
            // These are the control points of a cubic Bezier curve. P0 is the parent position and
            // P3 is the aimed point.
            p[0] = mParent.Position;
            p[3] = GetShotPosition();

            Vector3 m = (p[3] + p[0]) / 2;


            // each middle point is randomly placed around the middle of the segment
            p[1] = m - RandomHelper.RandomNormalizedVector3(50);
            // P1 and P2 take independent random offsets around the midpoint, with opposite signs.
            p[2] = m + RandomHelper.RandomNormalizedVector3(50);

            WeaponProperty weapon = CurrentProperty;

            ParticlesEngine pe = GameWorld.ParticlesEngine;
            Color color = ColorMap.GetModelColor(mParent.ConfigType);

            // For each consecutive points construct a FixedPointShot bullet
            for (int i = 0; i < p.Length - 1; i++)
             {
                // Each of the three legs of the control polygon gets its own straight
                // FixedPointShot and trail. Particles and bullets follow those straight legs, not
                // the curved Bezier path.
                var src = p[i];
                var target = p[i + 1];

                // The lerp factor j / 100 runs from 0 to 0.99. Each leg's end point is drawn as
                // the next leg's first particle, while P3 itself gets no particle.
                for (int j = 0; j < 100; j++)
                {
                    pe.AddTrailParticle(
                        Vector3.Lerp(p[i], p[i + 1], j / 100.0f),
                        color,     // Color
                        2000,      // Size
                        500        // Life
                    );
                }

                FixedPointShot fixedBullet = new FixedPointShot(
                    mParent, weapon,
                    Vector3.Normalize(target - src), // Direction
                    target,                          // Target
                    500);
                // This assignment replaces the bullet's start position instead of adding to it, so
                // every leg starts exactly at its own control point.
                fixedBullet.Position = src;
                Fire(fixedBullet);
            }

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.RazorShot, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// Append a smoking bullet and strange particles behind.
        /// </summary>
        private void FireRestibo()
        {
            StaticBillboardBullet bullet = new StaticBillboardBullet(
                mParent,
                CurrentProperty,
                150 * mShootDirection,
                ParticleType.NonAdditive1,
                0.002f
            );

            Fire(bullet);

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.RestiboShot, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// A mad bullet that watches the player or a building XD.
        /// </summary>
        private void FireSeeker()
        {
            var target = AcquireTarget();
            if (target == null)
            {
                return;
            }

            // The direction is fixed at the moment of launch. After that, this plain Bullet does
            // not follow the target.
            Vector3 direction = Vector3.Normalize(target.Position - mParent.Position);

            Bullet bullet = new Bullet(mParent, CurrentProperty, 80 * direction);
            Fire(bullet);

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.SeekShot, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// A simple bullet that can affect the target if it's a titan.
        /// </summary>
        private void FireSlowingShot()
        {
            // speed of bullet
            Bullet bullet = new Bullet(mParent, CurrentProperty, 200 * mShootDirection);
            Fire(bullet);

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.SlowingShot, mParent.Position, mParent.LinearVelocity);
        }

        private void FireStunShot()
        {
            // speed of bullet
            Bullet bullet = new Bullet(mParent, CurrentProperty, 200 * mShootDirection);
            Fire(bullet);

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.StunShot, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// A simple bullet... That doesn't affect enemies!
        /// </summary>
        private void FireStealthShot()
        {
            // speed of bullet
            Bullet bullet = new Bullet(mParent, CurrentProperty, 200 * mShootDirection);
            Fire(bullet);

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.StealthShot, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// Append three bullets that follow Bezier curves.
        /// </summary>
        private void FireTornado()
        {
            // All three shots share the same velocity and differ only in the index 0, 1 or 2 that
            // is passed on.
            for (int i = 0; i < 3; ++i)
            {
                var tmp = new TornadoShot(mParent, CurrentProperty,
                    80 * mShootDirection,
                    i);
                Fire(tmp);
            }

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.TornadoShot, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// Append 3 bullets sticked to the constructor's sides and UpDirection
        /// </summary>
        private void FireTriangular()
        {
            WeaponProperty weapon = CurrentProperty;

            // The aimed position is retrieved once to synch aiming and shooting
            Vector3 shotPosition = GetShotPosition();
            // Triangular gets a life of 8. RapidTri, which shares this routine, gets 16.
            float life = (WeaponType == AlnetixUtil.WeaponType.Triangular) ? 8 : 16;

            for (int i = 0; i < 3; i++)
            {
                // Three offsets are spaced 120 degrees apart, built the same way as in Hex but
                // without its 60 degree steps.
                float angle = i * (float)Math.PI * 2 / 3;
                Vector3 offset = 2 * Vector3.Transform(new Vector3(
                    GameEngine.Cos(angle),
                    GameEngine.Sin(angle),
                    1.0f), mParent.Orientation);

                FixedPointShot fixedBullet = new FixedPointShot(mParent, weapon, offset, shotPosition, life);
                fixedBullet.Position += offset;
                Fire(fixedBullet);
            }

            // RapidTri shares this routine, so it also plays the Triangular sound.
            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.Triangular, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// Append two nearby bullets without collision.
        /// </summary>
        private void FireTwinShot()
        {
            // right
            Vector3 direction = mParent.RightDirection;

            // 1. right bullet
            Bullet bullet = new Bullet(mParent, CurrentProperty, 200 * mShootDirection);
            // Each twin is moved sideways by RightDirection, one to each side of the spawn point.
            bullet.Position += direction;
            // PrevPosition is reset to the shifted position so the bullet's first step does not
            // begin at the unshifted spawn point.
            bullet.PrevPosition = bullet.Position;
            Fire(bullet);

            // 2. left bullet
            bullet = new Bullet(mParent, CurrentProperty, 200 * mShootDirection);
            bullet.Position -= direction;
            bullet.PrevPosition = bullet.Position;

            Fire(bullet);

            Alnetix.Sound.SoundEngine.Play(AlnetixUtil.WeaponType.TwinShot, mParent.Position, mParent.LinearVelocity);
        }

        /// <summary>
        /// Return a target.
        /// If the parent is the player and there is a seleected target by the mouse,
        /// then the target is the selected one.
        /// Otherwise, try to acquire the nearest.
        /// </summary>
        /// <returns>A DisposableGameObject but casted to a gameobject.</returns>
        private DisposableGameObject AcquireTarget()
        {
            // 1. Try to get last target
            DisposableGameObject target = mParent.Target;

            // A stored parent target always wins. The fallbacks below are used only when it is
            // null. For the player, the result can still be null if there is neither a mouse
            // target nor a nearest one.
            if (target == null)
            {
                // 2. for a player, take the mouse selector target
                if (mParent.IsPlayer)
                {
                    DisposableGameObject g = GameWorld.MouseSelector.Target;

                    // 3. No mouse selector, take one that is nearest
                    if (g == null)
                    {
                        g = mParent.NearestTarget();
                    }

                    target = g;
                }
                // 2.1 if we are an enemy then the target is the player
                else
                {
                    // A non-player parent with no target always aims at the player object.
                    target = GameWorld.Player.PlayerObject;
                }
            }

            return target;
        }

        /// <summary>
        /// Return the point where to fire.
        /// It's the parent matrix oriented in the parent direction.
        /// If there is a target, we shoot to it.
        /// </summary>
        /// <returns></returns>
        private Vector3 GetShotPosition()
        {
            if (mParent.IsPlayer)
            {
                // TargetDirection is an offset from the parent, so it is added to the parent
                // position to get a world point.
                return GameWorld.MouseSelector.TargetDirection + mParent.Position;
            } // an enemy
            else
            {
                if (mParent.Target == null)
                {
                    return GameWorld.Player.PlayerObject.Position;
                }
                else
                {
                    return mParent.Target.Position;
                }
            }
        }

        /// <summary>
        /// Update weapon one step
        /// </summary>
        public void Update()
        {
            // The counters are lowered before the fire check. Because of this, a startup delay of
            // N fires on the Nth Update, and a stop delay set in this call starts counting on the
            // next one.
            if (mCoolDown > 0) { mCoolDown--; }
            // The parent is held in place during both the wind-up and the recovery.
            if (mDelayStartupTime > 0) { mDelayStartupTime--; mParent.Stop(); }
            if (mDelayStopTime > 0) { mDelayStopTime--; mParent.Stop(); }

            // The cooldown and stop delay are set before the energy check, so a shot that cannot
            // be paid for still triggers them.
            if (mIsShooting && mDelayStartupTime == 0)
            {
                // A higher fire rate shortens the cooldown, and fractions are truncated. For
                // example, Basic's 20 at a rate of 2 gives 10 updates, and at a rate of 3 it gives
                // 6.
                mCoolDown = (int)(MaxCoolDown / mParent.WeaponFireRate);
                mDelayStopTime = MaxDelayStopTime;
                mIsShooting = false;

                float cost = CurrentProperty.EnergyCost * mParent.WeaponCostCoeff;
                // The test is strictly greater than, so paying for a shot always leaves Health
                // above zero. When Health equals the cost exactly, the shot is refused.
                if (mParent.Health > cost)
                {
                    mParent.Health -= cost;
                    mFireHelper();
                }
            }
        }
    }
}
