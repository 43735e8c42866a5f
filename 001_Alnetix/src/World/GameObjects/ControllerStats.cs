/*
 * Tracks a controller's health and its per-type stats, each kept in a Stat slot indexed by
 * ConfigType whose Value is read back after its Base or Coeff changes. Base values are built
 * additively: the loaded core stats plus the stats of every attached atom cluster, each removed
 * later by subtracting the same amounts. Every base or coefficient change goes through UpdateStat,
 * which pushes side effects to the parent controller: damping for agility, extra health for
 * capacity gains, a gravity field refresh, and transparency for stealth. Health is clamped between
 * zero and Capacity times 1000, and the parent's particle visibility follows its fraction.
 */
using AlnetixUtil;
using Alnetix.World;
using Alnetix.World.GameObjects;
using Microsoft.Xna.Framework;
using Alnetix.World.Configurations;
using Alnetix.World.Clusters;

namespace Alnetix.World.GameObjects
{
    class ControllerStats
    {
        /// <summary>
        /// Reads through the indexer are capped at this value, and Alpha maps Stealth 0 to 15 onto
        /// opacity 1 to 0.
        /// </summary>
        public const int MAX_STAT = 15;

        // Parent
        private ControllerObject mParent;

        // Core stats config
        private ConfigStats mCoreStats;

        // Base stats
        private int mHealth = 1000;
        /// <summary>
        /// These weapon values are plain fields that bypass UpdateStat, so changing them triggers
        /// no side effects here.
        /// </summary>
        private float mWeaponPowerCoeff = 1.0f;
        private float mWeaponCostCoeff = 1.0f;
        private float mWeaponFireRate = 1.0f;

        // Stats
        private Stat[] mStats = new Stat[ConfigTypeHelper.NumAtoms];

        /// <summary>
        ///  Constructor
        /// </summary>
        public ControllerStats(ControllerObject parent)
        {
            mParent = parent;
            // Every slot gets a fresh Stat before any stat is read or adjusted.
            for (int i = 0; i < mStats.Length; i++) mStats[i] = new Stat();
        }

        /// <summary>
        ///  Max health
        /// </summary>
        public float MaxHealth
        {
            // This uses the capped Capacity, so the maximum is at most 15 * 1000 = 15000. A
            // Capacity of 0 makes the maximum 0, and health clamps to 0.
            get { return Capacity * 1000; }
        }

        /// <summary>
        /// Health
        /// </summary>
        public float Health
        {
            get { return mHealth; }
            set
            {
                int prevHealth = mHealth;
                // MathHelper.Clamp keeps health between 0 and the current maximum before the int
                // cast.
                mHealth = (int)MathHelper.Clamp(value, 0, MaxHealth);

                if (mHealth != prevHealth)
                {
                    // Particle visibility is updated only on an actual change, as the health
                    // fraction. For example, 3000 of 6000 gives 0.5.
                    mParent.ParticlesManager.SetVisibleParticles(mHealth / MaxHealth);
                }
            }
        }

        public float RegenHealthRate
        {
            // The regeneration per call equals the capped Gravity stat before RegenHealth applies
            // its multipliers.
            get { return Gravity;  }
        }

        ///
        /// Alpha
        ///  
        public float Alpha
        {
            // Stealth 6 gives (15 - 6) / 15 = 0.6. Because Stealth is a float, the division is not
            // an integer one.
            get { return (MAX_STAT - Stealth) / MAX_STAT; }
        }

        ///
        /// Attack
        ///
        public float Attack
        {
            get { return this[ConfigType.Attack]; }
        }

        ///
        /// Agility
        ///
        public float Agility
        {
            get { return this[ConfigType.Agility]; }
        }

        ///
        /// Speed
        ///
        public float Speed
        {
            get { return this[ConfigType.Speed]; }
        }

        ///
        /// Gravity
        ///
        public float Gravity
        {
            get { return this[ConfigType.Gravity]; }
        }

        ///
        /// Capacity
        ///
        public float Capacity
        {
            get { return this[ConfigType.Capacity]; }
        }

        ///
        /// Defense
        ///
        public float Defense
        {
            get { return this[ConfigType.Defense]; }
        }

        ///
        /// Stealth
        ///
        public float Stealth
        {
            get { return this[ConfigType.Stealth]; }
        }

        ///
        /// Base Attack
        ///
        public float BaseAttack
        {
            // All Base setters go through SetBaseStat, so they trigger the same side effects as
            // cluster and core-stat changes.
            get { return GetBaseStat(ConfigType.Attack); }
            set { SetBaseStat(ConfigType.Attack, value); }
        }

        ///
        /// Base Agility
        ///
        public float BaseAgility
        {
            get { return GetBaseStat(ConfigType.Agility); }
            set { SetBaseStat(ConfigType.Agility, value); }
        }


        ///
        /// Base Speed
        ///
        public float BaseSpeed
        {
            get { return GetBaseStat(ConfigType.Speed); }
            set { SetBaseStat(ConfigType.Speed, value); }
        }


        ///
        /// Base Gravity
        ///
        public float BaseGravity
        {
            get { return GetBaseStat(ConfigType.Gravity); }
            set { SetBaseStat(ConfigType.Gravity, value); }
        }


        ///
        /// Base Capacity
        ///
        public float BaseCapacity
        {
            get { return GetBaseStat(ConfigType.Capacity); }
            set { SetBaseStat(ConfigType.Capacity, value); }
        }

        
        ///
        /// Base Defense
        ///
        public float BaseDefense
        {
            get { return GetBaseStat(ConfigType.Defense); }
            set { SetBaseStat(ConfigType.Defense, value); }
        }

        
        ///
        /// Base Stealth
        ///
        public float BaseStealth
        {
            get { return GetBaseStat(ConfigType.Stealth); }
            set { SetBaseStat(ConfigType.Stealth, value); }
        }

        ///
        /// Attack Coeff
        ///
        public float AttackCoeff
        {
            // Coefficient setters also route through UpdateStat, because changing a coefficient
            // can change the derived Value.
            get { return GetStatCoeff(ConfigType.Attack); }
            set { SetStatCoeff(ConfigType.Attack, value); }
        }

        ///
        /// Agility Coeff
        ///
        public float AgilityCoeff
        {
            get { return GetStatCoeff(ConfigType.Agility); }
            set { SetStatCoeff(ConfigType.Agility, value); }
        }

        ///
        /// Speed Coeff
        ///
        public float SpeedCoeff
        {
            get { return GetStatCoeff(ConfigType.Speed); }
            set { SetStatCoeff(ConfigType.Speed, value); }
        }

        ///
        /// Gravity Coeff
        ///
        public float GravityCoeff
        {
            get { return GetStatCoeff(ConfigType.Gravity); }
            set { SetStatCoeff(ConfigType.Gravity, value); }
        }

        ///
        /// Capacity Coeff
        ///
        public float CapacityCoeff
        {
            get { return GetStatCoeff(ConfigType.Capacity); }
            set { SetStatCoeff(ConfigType.Capacity, value); }
        }

        ///
        /// Defense Coeff
        ///
        public float DefenseCoeff
        {
            get { return GetStatCoeff(ConfigType.Defense); }
            set { SetStatCoeff(ConfigType.Defense, value); }
        }

        ///
        /// Stealth Coeff
        ///
        public float StealthCoeff
        {
            get { return GetStatCoeff(ConfigType.Stealth); }
            set { SetStatCoeff(ConfigType.Stealth, value); }
        }

        ///
        /// Weapon Fire Rate
        ///
        public float WeaponFireRate
        {
            get { return mWeaponFireRate; }
            set { mWeaponFireRate = value; }
        }

        ///
        /// Weapon power coeff
        ///
        public float WeaponPowerCoeff
        {
            get { return mWeaponPowerCoeff; }
            set { mWeaponPowerCoeff = value; }
        }

        ///
        /// Weapon cost coeff
        ///
        public float WeaponCostCoeff
        {
            get { return mWeaponCostCoeff; }
            set { mWeaponCostCoeff = value; }
        }

        /// <summary>
        /// Regen health
        /// </summary>
        public void RegenHealth()
        {
            // Worked example with Gravity 3. In Risk with 1000 of 6000 health (below 1200) the
            // rate becomes 15. If also Calm with both thrusts under 1 it becomes 18. As a boss it
            // becomes 1.8. The int health then truncates the gain.
            float healthRate = RegenHealthRate;

            // Risk and Calm are tested independently, so both multipliers can apply in the same
            // call.
            if (mParent.GetState(ControllerObjectState.Risk))
            {
                // If in risk mode and health is less than 20%, regenerate 5 times faster, 
                // otherwise, regeneration is 0
                if (Health < MaxHealth * 0.2f) healthRate *= 5.0f;
                else healthRate = 0;
            }

            if ((mParent.GetState(ControllerObjectState.Calm) && 
                System.Math.Abs(mParent.ForwardThrust) < 1.0f && System.Math.Abs(mParent.SideThrust) < 1.0f))
                healthRate *= 1.2f;

            // Slow down health if boss
            if (mParent.IsBoss) healthRate *= 0.1f;

            // This goes through the Health setter, so the result is clamped to the maximum and
            // truncated to an int.
            Health += healthRate;
        }

        ///
        /// Operator[]
        ///
        public float this[ConfigType type]
        {
            get
            {
                // Only an upper cap is applied; a negative Value passes through unchanged.
                return System.Math.Min(MAX_STAT, mStats[(int)type].Value);
            }

            set
            {
                // Writing stores the raw base, not a capped value, so writing 20 can still read
                // back as 15.
                SetBaseStat(type, value);
            }
        }

        /// <summary>
        /// GetBaseStat
        /// </summary>
        public float GetBaseStat(ConfigType type)
        {
            return mStats[(int)type].Base;
        }

        /// <summary>
        /// GetStatCoeff
        /// </summary>
        public float GetStatCoeff(ConfigType type)
        {
            return mStats[(int)type].Coeff;
        }

        /// <summary>
        /// SetBaseStat
        /// </summary>
        public void SetBaseStat(ConfigType type, float value)
        {
            // The value before the change is captured so UpdateStat can act on the difference, as
            // in the Capacity case.
            float prevValue = mStats[(int)type].Value;
            mStats[(int)type].Base = value;
            UpdateStat(type, prevValue, mStats[(int)type].Value);
        }

        /// <summary>
        /// SetStatCoeff
        /// </summary>
        public void SetStatCoeff(ConfigType type, float value)
        {
            float prevValue = mStats[(int)type].Value;
            mStats[(int)type].Coeff = value;
            UpdateStat(type, prevValue, mStats[(int)type].Value);
        }

        /// <summary>
        /// LoadCoreStats
        /// </summary>
        public void LoadCoreStats(ConfigStats coreStats)
        {
            // Remove old core stats
            if (mCoreStats != null)
            {
                // The previous core stats are subtracted first so reloading does not count them
                // twice. On the first load mCoreStats is null and this is skipped. For example, a
                // base Attack of 7 that includes an old core of 3, loaded with a new core of 5,
                // goes 7 to 4 to 9.
                ConfigTypeHelper.ForEachAtom(configType =>
                    {
                        SetBaseStat(configType, GetBaseStat(configType) - mCoreStats[configType]);
                    }
                );
            }

            // Set new core stats
            mCoreStats = coreStats;

            // Add stats
            ConfigTypeHelper.ForEachAtom(configType =>
                {
                    SetBaseStat(configType, GetBaseStat(configType) + mCoreStats[configType]);
                }
            );
        }

        /// <summary>
        /// Add atom cluster stats
        /// </summary>
        public void AddAtomClusterStats(AtomCluster atomCluster)
        {
            // Each per-type addition goes through SetBaseStat, so side effects fire once per type.
            ConfigStats configStats = atomCluster.Stats;
            ConfigTypeHelper.ForEachAtom(statType =>
                {
                    SetBaseStat(statType, GetBaseStat(statType) + configStats[statType]);
                }
            );
        }

        /// <summary>
        /// Remove atom cluster stats
        /// </summary>
        public void RemoveAtomClusterStats(AtomCluster atomCluster)
        {
            // This undoes AddAtomClusterStats only if the cluster's Stats are unchanged since it
            // was added; otherwise the bases drift by the difference.
            ConfigStats configStats = atomCluster.Stats;
            ConfigTypeHelper.ForEachAtom(statType =>
                {
                    SetBaseStat(statType, GetBaseStat(statType) - configStats[statType]);
                }
            );
        }

        /// <summary>
        /// UpdateStat
        /// </summary>
        private void UpdateStat(ConfigType type, float prevValue, float value)
        {
            switch (type)
            {
                case ConfigType.Agility:
                    // Damping is re-read from the parent's AngularDamping property, which is
                    // expected to reflect the new Agility.
                    mParent.MainActor.AngularDamping = mParent.AngularDamping;
                    break;

                case ConfigType.Capacity:
                    
                    // Only an increase grants health, at 1000 per point of Value. The gain uses
                    // the uncapped Value: going from 14 to 17 adds 3000, but the maximum rises
                    // only from 14000 to 15000, so the setter clamps. A decrease leaves current
                    // health above the new maximum until the next assignment clamps it.
                    if (value > prevValue)
                        Health += (value - prevValue) * 1000;

                    break;

                case ConfigType.Gravity:
                    // Gravity changes make the parent rebuild its gravity field.
                    mParent.UpdateGravityField();
                    break;

                case ConfigType.Stealth:

                    // Alpha
                    float alpha = Alpha;

                    // One alpha from the new Stealth is applied to the particles and to every atom
                    // of every attached cluster.
                    mParent.ParticlesManager.SetAlpha(alpha);
                    mParent.AtomClusterList.ForEach(atomCluster =>
                        {
                            atomCluster.Children.ForEach(atom =>
                                {
                                    atom.Alpha = alpha;
                                }
                            );
                        }
                    );

                    break;

                // Attack has no side effect, and types without a case, such as Speed and Defense,
                // fall through untouched.
                case ConfigType.Attack:
                    break;
            }
        }
    }
}
