using System.ComponentModel;
using System.Drawing.Design;
using System;
using System.Windows.Forms;

namespace AlnetixUtil
{
    /// <summary>
    /// Contains a description of a single inventory item.
    /// </summary>
    public class ItemDescription
    {
        /// <summary>
        /// An array of required pieces for this itme in physical config space order.
        /// For example, mRequiredpPieces[(int)ConfigType.Attack] gets the number
        /// of required attack atoms.
        /// </summary>
        int[] mRequiredPieces = new int[ConfigTypeHelper.NumAtoms];

        /// <summary>
        /// An array of stat boost objects in physical config space order.
        /// </summary>
        Stat[] mStatBoost = new Stat[ConfigTypeHelper.NumAtoms];

        /// <summary>
        /// Constructs an instance of ItemDescripiton, default-initializing the
        /// stat boosts and empty-stringing the name and description.
        /// </summary>
        public ItemDescription()
        {
            Name = "";
            Description = "";
            // Every atom slot gets its own Stat, so the getters never return null for a new item.
            ConfigTypeHelper.ForEachAtom((configType) =>
            {
                SetStatBoost(configType, new Stat());
            });
        }

        /// <summary>
        /// The name of the item, usually displayed directly in the game.
        /// </summary>
        [Category("Appearance")]
        public string Name { get; set; }

        /// <summary>
        /// The description of the item, displayed when hovering over the Name
        /// of the item in-game.
        /// </summary>
        [Category("Appearance")]
        [Editor(typeof(MultilineEditor), typeof(UITypeEditor))]
        public string Description { get; set; }

        /// <summary>
        /// Whether or not the player gets this item granted by default
        /// at the beginning of the game.
        /// </summary>
        [Category("Default Behavior")]
        [Description("Whether the player automatically gets this item at the beginning of the game")]
        public bool InitiallyEnabled { get; set; }

        /// <summary>
        /// The type of cluster this inventory item represents.
        /// </summary>
        [Category("Behavior")]
        [Description("the type of cluster to create for this inventory item represents")]
        public ClusterType Type { get; set; }

        #region requirements
        /// <summary>
        /// The number of attack requried to create this item.
        /// </summary>
        [Category("Requirements")]
        [Description("Number of attack atoms needed to bond this item")]
        public int RequiredAttack
        {
            get
            {
                // All Required* properties forward to the array, so the grid and runtime code
                // share one store.
                return GetRequiredAtoms(ConfigType.Attack);
            }
            set
            {
                SetRequiredAtoms(ConfigType.Attack, value);
            }
        }

        /// <summary>
        /// The number of agility required to create this item.
        /// </summary>
        [Category("Requirements")]
        [Description("Number of agility atoms needed to bond this item")]
        public int RequiredAgility
        {
            get
            {
                return GetRequiredAtoms(ConfigType.Agility);
            }
            set
            {
                SetRequiredAtoms(ConfigType.Agility, value);
            }
        }

        /// <summary>
        /// The number of speed required to create this item.
        /// </summary>
        [Category("Requirements")]
        [Description("Number of speed atoms needed to bond this item")]
        public int RequiredSpeed
        {
            get
            {
                return GetRequiredAtoms(ConfigType.Speed);
            }
            set
            {
                SetRequiredAtoms(ConfigType.Speed, value);
            }
        }

        /// <summary>
        /// The number of gravity atoms required to create this item.
        /// </summary>
        [Category("Requirements")]
        [Description("Number of gravity atoms needed to bond this item")]
        public int RequiredGravity
        {
            get
            {
                return GetRequiredAtoms(ConfigType.Gravity);
            }
            set
            {
                SetRequiredAtoms(ConfigType.Gravity, value);
            }
        }

        /// <summary>
        /// The number of capacity atoms required to create this item.
        /// </summary>
        [Category("Requirements")]
        [Description("Number of capacity atoms needed to bond this item")]
        public int RequiredCapacity
        {
            get
            {
                return GetRequiredAtoms(ConfigType.Capacity);
            }
            set
            {
                SetRequiredAtoms(ConfigType.Capacity, value);
            }
        }

        /// <summary>
        /// The number of defense atoms required to create this item.
        /// </summary>
        [Category("Requirements")]
        [Description("Number of defense atoms needed to bond this item")]
        public int RequiredDefense
        {
            get
            {
                return GetRequiredAtoms(ConfigType.Defense);
            }
            set
            {
                SetRequiredAtoms(ConfigType.Defense, value);
            }
        }
 
        /// <summary>
        /// The number of stealth atoms required to create this item.
        /// </summary>
        [Category("Requirements")]
        [Description("Number of stealth atoms needed to bond this item")]
        public int RequiredStealth
        {
            get
            {
                return GetRequiredAtoms(ConfigType.Stealth);
            }
            set
            {
                SetRequiredAtoms(ConfigType.Stealth, value);
            }
        }
        #endregion

        #region stats
        /// <summary>
        /// Stat boost to attack applied from this item.
        /// </summary>
        [Category("Stats")]
        [Description("Attack stat boost")]
        [TypeConverter(typeof(StatConverter))]
        public Stat AttackStat
        {
            get
            {
                // Returns the stored object itself, so grid edits to Coeff or Base change this
                // item directly.
                return GetStatBoost(ConfigType.Attack);
            }
            set
            {
                SetStatBoost(ConfigType.Attack, value);
            }
        }

        /// <summary>
        /// Stat boost to agility applied from this item.
        /// </summary>
        [Category("Stats")]
        [Description("Agility stat boost")]
        [TypeConverter(typeof(StatConverter))]
        public Stat AgilityStat
        {
            get
            {
                return GetStatBoost(ConfigType.Agility);
            }
            set
            {
                SetStatBoost(ConfigType.Agility, value);
            }
        }

        /// <summary>
        /// Stat boost to speed applied from this item.
        /// </summary>
        [Category("Stats")]
        [Description("Speed stat boost")]
        [TypeConverter(typeof(StatConverter))]
        public Stat SpeedStat
        {
            get
            {
                return GetStatBoost(ConfigType.Speed);
            }
            set
            {
                SetStatBoost(ConfigType.Speed, value);
            }
        }

        /// <summary>
        /// Stat boost to gravity applied from this item.
        /// </summary>
        [Category("Stats")]
        [Description("Gravity stat boost")]
        [TypeConverter(typeof(StatConverter))]
        public Stat GravityStat
        {
            get
            {
                return GetStatBoost(ConfigType.Gravity);
            }
            set
            {
                SetStatBoost(ConfigType.Gravity, value);
            }
        }

        /// <summary>
        /// Stat boost to capacity applied from this item.
        /// </summary>
        [Category("Stats")]
        [Description("Capacity stat boost")]
        [TypeConverter(typeof(StatConverter))]
        public Stat CapacityStat
        {
            get
            {
                return GetStatBoost(ConfigType.Capacity);
            }
            set
            {
                SetStatBoost(ConfigType.Capacity, value);
            }
        }

        /// <summary>
        /// Stat boost to defense applied from this item.
        /// </summary>
        [Category("Stats")]
        [Description("Defense stat boost")]
        [TypeConverter(typeof(StatConverter))]
        public Stat DefenseStat
        {
            get
            {
                return GetStatBoost(ConfigType.Defense);
            }
            set
            {
                SetStatBoost(ConfigType.Defense, value);
            }
        }

        /// <summary>
        /// Stat boost to stealth applied from this item.
        /// </summary>
        [Category("Stats")]
        [Description("Stealth stat boost")]
        [TypeConverter(typeof(StatConverter))]
        public Stat StealthStat
        {
            get
            {
                return GetStatBoost(ConfigType.Stealth);
            }
            set
            {
                SetStatBoost(ConfigType.Stealth, value);
            }
        }
        #endregion

        #region effects
        /// <summary>
        /// The type of weapon represented by this item, if any.
        /// </summary>
        [Category("Gun Effect")]
        [Description("The type of weapon represented by this item")]
        public WeaponType WeaponType { get; set; }
        #endregion

        #region utility
        /// <summary>
        /// Gets the numbrer of atoms required to make this item.
        /// Provided so that the index can dynamically be given at runtime.
        /// </summary>
        /// <param name="type">the type of atom for which to get the number required</param>
        /// <returns>the number of atoms of that type required</returns>
        public int GetRequiredAtoms(ConfigType type)
        {
            // Special, or any value at or beyond NumAtoms, throws IndexOutOfRangeException.
            return mRequiredPieces[(int)type];
        }

        /// <summary>
        /// Sets the number of atoms required to make this item.
        /// Provided so that the atoms can be dynamically set at runtime.
        /// </summary>
        /// <param name="type">the type of atom for which to set the number required.</param>
        /// <param name="numRequired">the new number of atoms required.</param>
        public void SetRequiredAtoms(ConfigType type, int numRequired)
        {
            // No range check on the count; zero and negative values are stored as given.
            mRequiredPieces[(int)type] = numRequired;
        }

        /// <summary>
        /// Gets the stat boost object for the specified config type
        /// </summary>
        /// <param name="type">The stat for which to get a stat boost</param>
        /// <returns>the Stat boost</returns>
        public Stat GetStatBoost(ConfigType type)
        {
            return mStatBoost[(int)type];
        }

        /// <summary>
        /// Sets the stat boost object for the specified config type.
        /// </summary>
        /// <param name="type">The stat for which to set a stat boost</param>
        /// <param name="stat">The new stat object</param>
        public void SetStatBoost(ConfigType type, Stat stat)
        {
            // Null is stored as given, and the Stat getter then returns null.
            mStatBoost[(int)type] = stat;
        }
        #endregion
    }
}
