/*
 * Gathers shared enums, delegates and interfaces for the world, object, weapon, controller,
 * inventory, particle and skill namespaces. The delegates carry event payloads such as the
 * attacker and receiver of damage. Each skill interface extends HasEffect and defines one hook,
 * such as on hit, on shot, on equip or on gravity field entry. The enums fix explicit integer
 * values, so stored or cast numbers keep their meaning.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Alnetix.World;
using Alnetix.World.GameObjects;
using Alnetix.World.Clusters;
using Alnetix.World.Particles;
using Alnetix.World.GameObjects.Weapons;
using Alnetix.World.Inventories;

namespace Alnetix.World
{
    public enum DifficultyLevel
    {
        /// <summary>
        /// Starts at 1, so a zero-initialized DifficultyLevel matches no named level.
        /// </summary>
        Easy = 1, Normal = 2, Hard = 3, Lunatic = 4
    }
}

namespace Alnetix.World.GameObjects
{
    interface IDisposeListener
    {
        void OnDispose(DisposableGameObject obj);
    }

    delegate void ItemPickedUpEventHandler(Atom atom);
    delegate void EnergyPickedUpEventHandler(EnergyParticle energy);
    /// <summary>
    /// Reports who dealt the damage, who took it, and the direction of the shot.
    /// </summary>
    delegate void ControllerObjectDamagedEventHandler(ControllerObject attacker, ControllerObject damageReceiver, Vector3 shotDirection);
    delegate void ControllerObjectKilledEventHandler(ControllerObject killer, ControllerObject killedObject);
}

namespace Alnetix.World.GameObjects.Weapons
{
    delegate void CollisionEventHandler(Bullet bullet, ControllerObject controller);
}

namespace Alnetix.World.Controllers
{
    delegate void ClusterUpdatedEventHandler(Configurations.ClusterConfiguration config);
    delegate void PlayerEventHandler();
    delegate void ProfileUpdatedEventHandler(Inventories.Profile profile);
    delegate void ProfileReplacedEventHandler(Inventories.Profile oldProfile, Inventories.Profile newProfile);
    delegate void PlayerEventMessageHandle(string message);
}

// Inventory
namespace Alnetix.World.Inventories
{
    delegate void InventoryUpdatedHandler(InventoryItem item);
}

// Types
namespace Alnetix.World.Particles
{
    enum BillboardParticleType
    {
        Static = 0,
        Animated = 1,
        DimensionCore = 2,
        Cloud = 3
    }
    /// <summary>
    /// No member has value 4, so values jump from Pulsing = 3 to RotatingCircles = 5, and casting 4
    /// gives an unnamed value.
    /// </summary>
    enum DynamicParticleType
    {
        SimpleLerp = 0,
        Strand = 1,
        BulletTrail = 2,
        Pulsing = 3,
        RotatingCircles = 5,
        TriangularPyramid = 6,
        Omega13 = 7,
        Hyperbola = 8,
        PolarRose = 9,
        RipplingSphere = 10,
        AstroidalEllipse = 11,
        ChargeUp = 12
    }
    /// <summary>
    /// Values run from 0 to 35 with no gaps, grouped by family; Cloud1 to Cloud10, for example,
    /// span 2 to 11.
    /// </summary>
    enum ParticleType
    {
        Butterfly1 = 0,
        Charge1 = 1,

        Cloud1 = 2,
        Cloud2 = 3,
        Cloud3 = 4,
        Cloud4 = 5,
        Cloud5 = 6,
        Cloud6 = 7,
        Cloud7 = 8,
        Cloud8 = 9,
        Cloud9 = 10,
        Cloud10 = 11,

        Destination1 = 12,
        Energy1 = 13,

        Explosion1 = 14,
        Explosion2 = 15,
        Explosion3 = 16,
        Explosion4 = 17,
        Explosion5 = 18,
        Explosion6 = 19,

        Flare1 = 20,
        Flare2 = 21,
        Flare3 = 22,
        Glow1 = 23,
        Glow2 = 24,

        NonAdditive1 = 25,
        NonAdditive2 = 26,
        NonAdditive3 = 27,
        NonAdditive4 = 28,
        NonAdditive5 = 29,
        NonAdditive6 = 30,

        NonAdditiveAnimated1 = 31,
        NonAdditiveAnimated2 = 32,
        NonAdditiveAnimated3 = 33,
        NonAdditiveAnimated4 = 34,

        Trail1 = 35
    }
}

// Skills
namespace Alnetix.World.Configurations.Effects
{
    /// <summary>
    /// Paired hooks that receive the enemy on entering and on leaving a gravity field.
    /// </summary>
    interface HasEnterGravFieldEffect : HasEffect
    {
        void OnEnterGravityField(ControllerObject enemy);
        void OnLeaveGravityField(ControllerObject enemy);
    }

    interface HasGunEffect : HasEffect
    {
        AlnetixUtil.WeaponType GunType
        {
            get;
            set;
        }
    }

    interface HasHitEffect : HasEffect
    {
        /// <summary>
        /// offensePower and defensePower are passed by ref, so an implementation can change the
        /// values the caller holds.
        /// </summary>
        void OnHit(ControllerObject attacker, ControllerObject damageReceiver, ref float offensePower, ref float defensePower);
    }

    interface HasOnShotEffect : HasEffect
    {
        /// <summary>
        /// Unlike OnHit, it works through its float return value instead of ref parameters,
        /// receiving originalDamage as input.
        /// </summary>
        float OnShot(ControllerObject attacker, ControllerObject damageReceiver, Vector3 shotDirection, float originalDamage);
    }

    interface HasPassiveEffect : HasEffect
    {
        void DoEffect(ControllerObject parent);
    }

    /// <summary>
    /// Paired hooks for equipping and unequipping, each given the same kind of parent.
    /// </summary>
    interface HasStatChangeEffect : HasEffect
    {
        void OnEquipped(ControllerObject parent);
        void OnUnequipped(ControllerObject parent);
    }
}

// Interfaces.
namespace Alnetix.World
{
    interface IShiftDimensionListener
    {
        void BeginShiftDimension();
        void EndShiftDimension();
    }

    /// <summary>
    /// Used to interface rendering between two types of drawable classes:
    /// normal dimensional objects which will take up the entire screen
    /// and drawable rendered on top of the heads-up display
    /// </summary>
    interface ISimpleDrawable
    {
        void DrawSimple();
    }

    interface IGameObject
    {
        Vector3 Position { get; set;}
        bool NeedRemoval { get; set;}

        void Update();
    }

    /// <summary>
    /// Target has the same DisposableGameObject type that IDisposeListener.OnDispose receives.
    /// </summary>
    interface IAttractable
    {
        GameObjects.DisposableGameObject Target { get; set;}
    }
}
