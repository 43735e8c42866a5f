/*
 * Gathers the effects attached to one ControllerObject and runs them each frame or on events. Add
 * sorts an effect into every category list whose interface it implements, so one effect can sit in
 * several lists; most lists are created on first use and set back to null when cleared, which
 * callers treat as empty. Gun effects fire through one Weapon per gun type, created on first need
 * and kept across Clear. Hit effects sit in a static table that Initialize fills from the player's
 * inventory grid and Uninitialize empties, and OnHit reads it for every instance. Update must be
 * called once per frame to tick weapons, passive effects, leeches and the no-weapon sound
 * cooldown.
 */
using System;
using System.Collections.Generic;
using AlnetixUtil;
using Alnetix.World.Configurations;
using Alnetix.World.Configurations.Effects;
using Alnetix.World.Configurations.ConfigImpl;
using Alnetix.World.GameObjects.Weapons;
using Alnetix.World.Inventories;
using Alnetix.Sound;
using Microsoft.Xna.Framework;

namespace Alnetix.World.GameObjects
{
    /// <summary>
    /// Manages and aggregates all the effects for a given ControllerObject.
    /// </summary>
    internal class EffectsManager : IDisposable
    {
        #region Effects

        #region HitEffect

        /// <summary>
        /// Shared by every instance and filled only from the player's inventory grid, so OnHit
        /// applies the player's hit effects whatever mParent is. Of two guns of one type, the
        /// later one's hit effect is kept.
        /// </summary>
        static Dictionary<AlnetixUtil.WeaponType, Configurations.Effects.HasHitEffect> mHitEffects =
            new Dictionary<AlnetixUtil.WeaponType, Configurations.Effects.HasHitEffect>();

        /// <summary>
        /// One weapon per gun type; two gun effects with the same GunType share and fire the same
        /// Weapon.
        /// </summary>
        private Dictionary<AlnetixUtil.WeaponType, Weapons.Weapon> mWeapons = new Dictionary<WeaponType, Weapons.Weapon>();

        /// <summary>
        /// Unlike the other effect lists this one is created up front and only emptied by Clear, so
        /// Fire can read its Count without a null check.
        /// </summary>
        private List<Configurations.Effects.HasGunEffect> mGunEffects = new List<Configurations.Effects.HasGunEffect>();

        /// <summary>
        /// These lists stay null until their first effect is added and are reset to null by Clear;
        /// every reader checks for null first.
        /// </summary>
        private List<Configurations.Effects.HasPassiveEffect> mPassiveEffects;
        private List<Configurations.Effects.HasOnShotEffect> mOnShotEffects;
        private List<Configurations.Effects.HasStatChangeEffect> mStatChangeEffects;
        private List<Configurations.Effects.HasEnterGravFieldEffect> mEnterGravFieldEffects;
        /// <summary>
        /// Leeches are added on their own, not through the HasEffect dispatch, and each one removes
        /// itself from Update when it reports it is done.
        /// </summary>
        private List<Configurations.ConfigImpl.Leech> mLeeches;

        #endregion

        #endregion
        private ControllerObject mParent;

        /// <summary>
        /// Counts Update calls left before the no-weapon sound may play again.
        /// </summary>
        private int noWeaponSoundCooldown = 0;

        /// <summary>
        /// No effects are attached here; they arrive through Add.
        /// </summary>
        public EffectsManager(ControllerObject parent)
        {

            mParent = parent;
        }

        /// <summary>
        /// Requires GameWorld.Player and its inventory to exist. Scans every grid cell, so the
        /// table holds the hit effects of guns in the grid whether or not they are equipped.
        /// </summary>
        public static void Initialize()
        {
            Inventory playerInv = GameWorld.Player.Inventory;
            for (int row = 0; row < ConfigTypeHelper.NumAtoms; row++)
            {
                for (int col = 0; col < ConfigTypeHelper.NumAtoms; col++)
                {
                    ClusterConfiguration clusterConfig = playerInv.Get(row, col).ClusterConfig;
                    // get all guns with influenced panels
                    HasHitEffect hitEffect = clusterConfig as HasHitEffect;
                    // A config with a hit effect is taken to be a GunConfig so it can be keyed by
                    // its GunType.
                    if (hitEffect != null) // is influenced gun
                    {
                        mHitEffects[(clusterConfig as GunConfig)
                            .GunType] = hitEffect;
                    }
                }
            }
        }

        /// <summary>
        /// Empties the shared table for all instances at once.
        /// </summary>
        public static void Uninitialize()
        {
            mHitEffects.Clear();
        }

        #region Registration

        /// <summary>
        /// Use this function as the single entry point for registering Player effects
        /// </summary>
        public void Add(Alnetix.World.Configurations.Effects.HasEffect e)
        {
            if (e == null)
            {
                return;
            }
            // Each cast yields null when e lacks that interface, and each AddHas method ignores
            // null, so e joins exactly the lists it qualifies for.
            AddHasEnterGravFieldEffect(e as HasEnterGravFieldEffect);
            AddHasGunEffect(e as HasGunEffect);
            AddHasOnShotEffect(e as HasOnShotEffect);
            AddHasPassiveEffect(e as HasPassiveEffect);
            AddHasStatChangeEffect(e as HasStatChangeEffect);
        }

        /// <summary>
        /// Creates the list on demand, since Update sets it back to null once every leech has
        /// ended.
        /// </summary>
        public void Add(Configurations.ConfigImpl.Leech leech)
        {
            if (mLeeches == null)
            {
                mLeeches = new List<Alnetix.World.Configurations.ConfigImpl.Leech>();
            }
            mLeeches.Add(leech);
        }

        /// <summary>
        /// Each matching list is used directly, so e must have been added through Add since the
        /// last Clear.
        /// </summary>
        public void Remove(Configurations.Effects.HasEffect e)
        {
            if (e == null)
            {
                return;
            }
            HasEnterGravFieldEffect enterGravField = e as HasEnterGravFieldEffect;
            if (enterGravField != null)
            {
                mEnterGravFieldEffects.Remove(enterGravField);
            }

            HasGunEffect gunEffect = e as HasGunEffect;
            if (gunEffect != null)
            {
                mGunEffects.Remove(gunEffect);
            }

            HasOnShotEffect onShotEffect = e as HasOnShotEffect;
            if (onShotEffect != null)
            {
                mOnShotEffects.Remove(onShotEffect);
            }

            HasPassiveEffect passiveEffect = e as HasPassiveEffect;
            if (passiveEffect != null)
            {
                mPassiveEffects.Remove(passiveEffect);
            }

            HasStatChangeEffect statChangeEffect = e as HasStatChangeEffect;
            if (statChangeEffect != null)
            {
                // A stat change effect is told it is unequipped before it leaves the list, undoing
                // what OnEquipped applied on Add.
                statChangeEffect.OnUnequipped(mParent);
                mStatChangeEffects.Remove(statChangeEffect);
            }
        }

        /// <summary>
        /// Weapons are kept, so a gun type added again later reuses its existing Weapon, and Update
        /// keeps ticking weapons that no gun effect uses.
        /// </summary>
        public void Clear()
        {
            mEnterGravFieldEffects = null;
            mGunEffects.Clear();
            mOnShotEffects = null;
            mPassiveEffects = null;
            if (mStatChangeEffects != null)
            {
                mStatChangeEffects.ForEach(effect => effect.OnUnequipped(mParent)); // uncast every stat changing effect
            }
            mStatChangeEffects = null;
            mLeeches = null;
        }

        #endregion

        #region Dispose

        /// <summary>
        /// After Clear, the weapon table, gun list and parent are dropped, so the manager is not
        /// used again after this.
        /// </summary>
        public void Dispose()
        {
            Clear();
            mGunEffects = null;
            mWeapons = null;
            mParent = null;
        }

        #endregion

        #region Main Effects Procedures

        /// <summary>
        /// With no gun effects, the empty-weapon sound plays at most once every 60 Update calls and
        /// nothing fires.
        /// </summary>
        public void Fire(Vector3 direction)
        {
            if (mGunEffects.Count == 0)
            {
                if (noWeaponSoundCooldown == 0)
                {
                    noWeaponSoundCooldown = 60;
                    SoundEngine.Play(WeaponType.None);
                }
                return;
            }
            // Every gun effect fires its type's weapon, so two effects of one type fire that
            // weapon twice in the same call.
            mGunEffects.ForEach(gunEffect => mWeapons[gunEffect.GunType].Fire(direction));
        }

        /// <summary>
        /// Each registered effect gets the enemy entering this object's gravity field;
        /// LeaveGravField does the same for leaving.
        /// </summary>
        public void EnterGravField(ControllerObject enemy)
        {
            if (mEnterGravFieldEffects != null)
            {
                mEnterGravFieldEffects.ForEach(effect => effect.OnEnterGravityField(enemy));
            }
        }

        public void LeaveGravField(ControllerObject enemy)
        {
            if (mEnterGravFieldEffects != null)
            {
                mEnterGravFieldEffects.ForEach(effect => effect.OnLeaveGravityField(enemy));
            }
        }

        /// <summary>
        /// Damage is chained in registration order, each effect getting the previous result: 10
        /// halved by a first effect gives 5, and a second that subtracts 2 returns 3. With no
        /// effects the original damage comes back unchanged.
        /// </summary>
        public float OnShot(ControllerObject attacker, Vector3 shotDirection, float originalDamage)
        {
            float damage = originalDamage;
            if (mOnShotEffects != null)
            {
                mOnShotEffects.ForEach(effect => damage = effect.OnShot(attacker, mParent, shotDirection, damage));
            }
            return damage;
        }

        /// <summary>
        /// Looks up the static table by the bullet's weapon type and passes mParent as the
        /// attacker; both powers can be changed through the refs.
        /// </summary>
        public void OnHit(ControllerObject damageReceiver, Bullet bullet, ref float offensePower, ref float defensePower)
        {
            WeaponType weaponType = bullet.WeaponProperty.WeaponType;
            if (mHitEffects.ContainsKey(weaponType))
            {
                mHitEffects[weaponType].OnHit(mParent, damageReceiver, ref offensePower, ref defensePower);
            }
        }

        #endregion

        #region Add Effects

        /// <summary>
        /// A weapon is created only for a gun type not seen before; the effect itself is always
        /// appended.
        /// </summary>
        private void AddHasGunEffect(HasGunEffect gunEffect)
        {
            if (gunEffect != null)
            {

                if (!mWeapons.ContainsKey(gunEffect.GunType))
                {
                    Weapons.Weapon weapon = new Alnetix.World.GameObjects.Weapons.Weapon(mParent, gunEffect.GunType);
                    mWeapons.Add(gunEffect.GunType, weapon);
                }

                mGunEffects.Add(gunEffect);
            }
        }

        private void AddHasPassiveEffect(HasPassiveEffect passiveEffect)
        {
            if (passiveEffect != null)
            {
                if (mPassiveEffects == null)
                {
                    mPassiveEffects = new List<HasPassiveEffect>();
                }
                mPassiveEffects.Add(passiveEffect);
            }
        }

        private void AddHasOnShotEffect(HasOnShotEffect onShotEffect)
        {
            if (onShotEffect != null)
            {
                if (mOnShotEffects == null)
                {
                    mOnShotEffects = new List<Alnetix.World.Configurations.Effects.HasOnShotEffect>();
                }
                mOnShotEffects.Add(onShotEffect);
            }
        }

        private void AddHasStatChangeEffect(HasStatChangeEffect statChangeEffect)
        {
            if (statChangeEffect != null)
            {
                if (mStatChangeEffects == null)
                {
                    mStatChangeEffects = new List<Alnetix.World.Configurations.Effects.HasStatChangeEffect>();
                }
                // The effect is applied to the parent as it is added; Remove and Clear call
                // OnUnequipped to reverse it.
                statChangeEffect.OnEquipped(mParent);
                mStatChangeEffects.Add(statChangeEffect);
            }
        }

        private void AddHasEnterGravFieldEffect(HasEnterGravFieldEffect enterGravFieldEffect)
        {
            if (enterGravFieldEffect != null)
            {
                if (mEnterGravFieldEffects == null)
                {
                    mEnterGravFieldEffects = new List<Alnetix.World.Configurations.Effects.HasEnterGravFieldEffect>();
                }
                mEnterGravFieldEffects.Add(enterGravFieldEffect);
            }
        }

        #endregion

        /// <summary>
        /// Weapons update even when no gun effect uses them.
        /// </summary>
        public void Update()
        {
            foreach (Weapons.Weapon weapon in mWeapons.Values)
            {
                weapon.Update();
            }

            if (mPassiveEffects != null)
            {
                mPassiveEffects.ForEach(passiveEffect => passiveEffect.DoEffect(mParent));
            }
            #region Leech
            if (mLeeches != null)
            {
                // UpdateAndRemove both advances a leech and reports whether it has ended; ended
                // leeches are dropped in the same pass.
                mLeeches.RemoveAll((leech) =>
                {
                    return leech.UpdateAndRemove();
                });
                if (mLeeches.Count == 0)
                {
                    mLeeches = null;
                }
            }
            #endregion
            
            // Stops at zero, which is the value Fire needs before it may play the sound again.
            if (noWeaponSoundCooldown > 0)
            {
                --noWeaponSoundCooldown;
            }
        }
    }
}
