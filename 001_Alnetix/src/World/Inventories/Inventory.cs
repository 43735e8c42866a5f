/*
 * Builds and manages the player's crafting inventory. The constructor reads two embedded
 * descriptions: one fills a square grid of items, and the other fills a row of special items. It
 * also creates one display atom and one inventory entry for each atom type, plus the starting
 * profiles and primitive counts. Crafting goes through _CanCreate or _CanCreateSpecial, which
 * check that an item is enabled, not equipped and affordable; TryCreate then hands the
 * configuration to GameWorld.Player. Bond spends an item's required primitives and marks it
 * equipped, while Break refunds them and unequips it. GameWorld.Player must exist before
 * construction, because the profiles are built from its PlayerObject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Alnetix.World.Configurations;
using Alnetix.World.Configurations.ConfigImpl;
using Alnetix.World.GameObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlnetixUtil;

namespace Alnetix.World.Inventories
{
    /// <summary>
    /// Owns the cluster configurations, atoms, profiles and the unknown-config model it creates;
    /// explicit Dispose releases them.
    /// </summary>
    sealed class Inventory : IDisposable
    {
        /// <summary>
        /// Starting count of each primitive type, indexed by (int)GameWorld.DifficultyLevel - 1;
        /// the four entries cover levels 1 through 4.
        /// </summary>
        private static readonly int[] PRE_INITIALIZED_PIECES = new int[] { 5, 3, 1, 1 };

        /// <summary>
        /// Primitive counts per ConfigType: PickUp and Add raise them, Bond removes an item's
        /// requirements and Break adds them back.
        /// </summary>
        private AtomCollection mPrimitivesCollected = new AtomCollection();
        /// <summary>
        /// Crafting grid indexed [row, col]; each dimension equals ConfigTypeHelper.NumAtoms.
        /// </summary>
        private InventoryItem[,] mItems = null;
        /// <summary>
        /// One special item per column, each loaded from row 0 of the special-items description and
        /// flagged IsSpecial.
        /// </summary>
        private InventoryItem[] mSpecialItems = null;
        /// <summary>
        /// One entry per atom type, each sharing its ClusterConfig object with column 0 of the
        /// matching grid row.
        /// </summary>
        private InventoryItem[] mAtomItems = null;

        private List<Atom> mAtoms = new List<Atom>();
        /// <summary>
        /// Also stored in mProfiles by the constructor; the setter does not add a new value to that
        /// list.
        /// </summary>
        private Profile mActiveProfile;
        private List<Profile> mProfiles = new List<Profile>();

        private ModelGameObject mUnknownConfigModel = null;
        /// <summary>
        /// Sphere of radius 0.3 used as the physics shape of mUnknownConfigModel; Dispose releases
        /// it separately from the model.
        /// </summary>
        private StillDesign.PhysX.SphereShapeDescription gUnknownConfigShape = new StillDesign.PhysX.SphereShapeDescription(0.3f);

        /// <summary>
        /// Raised with the affected item after Bond or Break has updated the primitive counts and
        /// the Equipped flag.
        /// </summary>
        public event InventoryUpdatedHandler OnItemBonded, OnItemBroken;

        public Inventory()
        {
            #region xml load code
            SaveLoadUtil<InventoryDescription> lLoader = new SaveLoadUtil<InventoryDescription>();
            InventoryDescription lXML;
            #endregion

            // If the default inventory text fails to load, the error is logged and an empty
            // InventoryDescription is used, so construction still continues.
            if ((lXML = lLoader.Load(new MemoryStream(new ASCIIEncoding().GetBytes(DefaultContent.Inventory)))) == null)
            {
                GenericExceptions.LogException(new InvalidDataException("Incorrect Inventory Description"));
                lXML = new InventoryDescription();
            }

            #region base
            // The grid is square: if NumAtoms were 7, mItems would hold 7 x 7 = 49 items and
            // mAtomItems 7.
            int lConfigTypeCount = ConfigTypeHelper.NumAtoms;

            mAtomItems = new InventoryItem[lConfigTypeCount];
            mItems = new InventoryItem[lConfigTypeCount, lConfigTypeCount];

            // LoadItem uses this assembly to create configuration classes by name through
            // reflection.
            Assembly lExecutingAssembly = Assembly.Load("Alnetix");
            #endregion

            //true if startup config enables debugging
            bool lEnableDebug = VelraRix.Configs.StartupConfig.CurrentConfig.DebuggingMode;

            #region initialize inventory
            for (int lRow = 0; lRow < lConfigTypeCount; lRow++)
            {
                for (int lCol = 0; lCol < lConfigTypeCount; lCol++)
                {
                    #region item initialization
                    // Row and column are stored in each configuration so that Bond, Break and
                    // TryCreate can find the item again from a cluster.
                    mItems[lRow, lCol] = LoadItem(lXML[lRow, lCol], lEnableDebug, lExecutingAssembly, lRow, lCol);
                    #endregion
                }
            }
            #endregion

            #region xml load code
            if ((lXML = lLoader.Load(new MemoryStream(new ASCIIEncoding().GetBytes(DefaultContent.EasterEggs)))) == null)
            {
                GenericExceptions.LogException(new InvalidDataException("Incorrect Special Items Inventory Description"));
                lXML = new InventoryDescription();
            }
            #endregion
            mSpecialItems = new InventoryItem[lConfigTypeCount];

            #region initialize special inventory
            for (int lCol = 0; lCol < lConfigTypeCount; lCol++)
            {
                #region item initialization
                // Special items read only row 0, so a column index alone identifies each one in
                // GetSpecialItem.
                mSpecialItems[lCol] = LoadItem(lXML[0, lCol], lEnableDebug, lExecutingAssembly, 0, lCol);
                // IsSpecial routes the cluster overloads of Bond, Break and TryCreate to
                // mSpecialItems instead of the grid.
                mSpecialItems[lCol].ClusterConfig.IsSpecial = true;
                #endregion
            }
            #endregion

            #region Atom initialization

            //initialize atoms
            int lAtomCounter = 0;
            // lAtomCounter pairs the n-th callback with grid row n, so ForEachAtom's order
            // determines which row's column-0 configuration each atom entry shares.
            ConfigTypeHelper.ForEachAtom(
                delegate(ConfigType lConfigType)
                    {
                        Atom lAtom = new Atom(null, lConfigType, Vector3.Zero);
                        // Zero yaw with 45-degree (π/4) pitch and roll, giving each inventory atom
                        // a tilted orientation.
                        lAtom.Orientation = Quaternion.CreateFromYawPitchRoll(0, (float)(Math.PI / 4.0), (float)(Math.PI / 4.0));
                        mAtoms.Add(lAtom);
                        mAtomItems[lAtomCounter] = new InventoryItem();
                        // Shares the grid's configuration object, so Dispose releases it through
                        // mItems rather than separately.
                        mAtomItems[lAtomCounter].ClusterConfig = mItems[lAtomCounter, 0].ClusterConfig;

                        // Any type not listed here keeps the InventoryItem default description.
                        switch (lConfigType)
                        {
                            case ConfigType.Attack: mAtomItems[lAtomCounter].Description = "Increases offensive power."; break;
                            case ConfigType.Agility: mAtomItems[lAtomCounter].Description = "Increases rotation and side-strafing speed."; break;
                            case ConfigType.Speed: mAtomItems[lAtomCounter].Description = "Increases forward and backward speed."; break;
                            case ConfigType.Gravity: mAtomItems[lAtomCounter].Description = "Increases attraction range and energy regeneration speed."; break;
                            case ConfigType.Capacity: mAtomItems[lAtomCounter].Description = "Increases maximum energy capacity."; break;
                            case ConfigType.Defense: mAtomItems[lAtomCounter].Description = "Increases defensive power."; break;
                            case ConfigType.Stealth: mAtomItems[lAtomCounter].Description = "Increases chances of avoiding detection by enemies."; break;
                        }

                        mAtomItems[lAtomCounter].Enabled = true;
                        mAtomItems[lAtomCounter].Equipped = false;
                        mAtomItems[lAtomCounter].Name = lConfigType.ToString();

                        lAtomCounter++;
                    });

            #endregion

            #region Initialize profiles
            // Requires GameWorld.Player to be set up before the inventory is created.
            ControllerObject lPlayer = GameWorld.Player.PlayerObject;

            ConfigTypeHelper.ForEachAtom(
                delegate(ConfigType lConfigType)
                    {
                        // In debug mode each atom type gets its own ControllerCore profile with
                        // value 2.0 and a stock of 100 primitives; otherwise only the
                        // difficulty-based stock is added.
                        if (lEnableDebug)
                        {
                            ControllerCore lCore = new ControllerCore(lPlayer, lConfigType, 2.0f);
                            mProfiles.Add(new Profile(lCore));
                            mPrimitivesCollected.Add(lConfigType, 100);//set enough primitives to use anything
                        }
                        else
                        {
                            // Example: a DifficultyLevel of 2 gives index 1, so the player starts
                            // with 3 of each primitive.
                            mPrimitivesCollected.Add(lConfigType, PRE_INITIALIZED_PIECES[(int)GameWorld.DifficultyLevel - 1]);
                        }
                    });


            //set active profile simulated with Player.PlayerObject.Config.Core
            lPlayer.Stats.LoadCoreStats(ControllerCore.GetStats(ConfigType.Special));
            // The active profile wraps the player's existing ControllerCore and is added last,
            // after any debug profiles.
            mActiveProfile = new Profile(lPlayer.ParticlesManager.ControllerCore);
            mProfiles.Add(mActiveProfile);
            #endregion

            mUnknownConfigModel = new ModelGameObject(null, ModelFactory.UnknownConfigModel, Color.White, Vector3.Zero, 0.1f, gUnknownConfigShape, null, 1.0f, -50);
        }

        ~Inventory()
        {
            // The finalizer path skips disposing owned objects and only clears and nulls the
            // fields.
            Dispose(false);
        }

        #region properties

        public AtomCollection PrimitivesCollected
        {
            get { return mPrimitivesCollected; }
        }

        public List<Atom> Atoms
        {
            get { return mAtoms; }
        }

        public List<Profile> Profiles
        {
            get { return mProfiles; }
        }

        public Profile ActiveProfile
        {
            get { return mActiveProfile; }
            set { mActiveProfile = value; }
        }

        public ModelGameObject UnknownConfigModel
        {
            get { return mUnknownConfigModel; }
        }

        #endregion
        
        public void Dispose()
        {
            Dispose(true);

            // The finalizer is no longer needed once everything has been released.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
            // Only the explicit Dispose path releases the cluster configurations, atoms, profiles,
            // shape and model; mAtomItems is not walked because its configurations belong to the
            // grid.
            if (isDisposing)
            {
                #region dispose everything
                foreach (InventoryItem lInventoryItem in mItems)
                {
                    lInventoryItem.ClusterConfig.Dispose();
                }
                foreach (InventoryItem lInventoryItem in mSpecialItems)
                {
                    lInventoryItem.ClusterConfig.Dispose();
                }

                mAtoms.ForEach(delegate(Atom atom) { atom.Dispose(); });
                mProfiles.ForEach(delegate(Profile profile) { profile.Dispose(); });

                gUnknownConfigShape.Dispose();
                mUnknownConfigModel.Dispose();
                #endregion
            }

            // Runs on both paths, so any member used after Dispose finds null references.
            mUnknownConfigModel = null;
            mPrimitivesCollected = null;
            mItems = null;

            mAtoms.Clear();
            mAtoms = null;

            mProfiles.Clear();
            mProfiles = null;

            mActiveProfile = null;
        }
        
        #region methods

        //get atom at index
        public InventoryItem GetAtomItem(int index)
        {
            // Index follows ForEachAtom order; an index outside the array throws
            // IndexOutOfRangeException.
            return mAtomItems[index];
        }

        //get special item at index
        public InventoryItem GetSpecialItem(int index)
        {
            return mSpecialItems[index];
        }

        //gets number of primitive at index
        public int GetAtomCount(ConfigType type)
        {
            // Reads the current count for the type from mPrimitivesCollected.
            return mPrimitivesCollected[type];
        }

        //collects a primitive of the specified config type
        public void PickUp(ConfigType type)
        {
            // Same increment as Add, but it also checks the easter-egg unlock condition.
            mPrimitivesCollected[type]++;

            //if the player has collected enough pieces of every type, enable easter egg
            if (!VelraRix.Configs.StartupConfig.CurrentConfig.GetEasterEggEnabled(4))
            {
                // lEnable stays true only while every type holds at least 100 primitives; for
                // example, one type at 99 keeps easter egg 4 locked.
                bool lEnable = true;
                ConfigTypeHelper.ForEachAtom(
                    delegate(ConfigType configType)
                    {
                        lEnable &= mPrimitivesCollected[configType] >= 100;
                    }
                );
                
                if (lEnable)
                {
                    // The flag is set once; the outer check skips this scan on later pickups.
                    VelraRix.Configs.StartupConfig.CurrentConfig.SetEasterEggEnabled(4, true);
                }
            }
        }

        //checks if specific item of configuration at location is enabled
        public bool IsEnabled(int row, int col)
        {
            // Reads only the Enabled flag; it does not consider whether the item is equipped or
            // affordable.
            return mItems[row, col].Enabled;
        }

        //checks if specific special item of configuration at index is enabled
        public bool IsEnabledSpecial(int index)
        {
            return mSpecialItems[index].Enabled;
        }

        //enables / disables an item at a specific location
        public void SetEnabled(int row, int col, bool enabled)
        {
            mItems[row, col].Enabled = enabled;
        }

        //enables / disables a special item at a specific index
        public void SetEnabledSpecial(int index, bool enabled)
        {
            mSpecialItems[index].Enabled = enabled;
        }

        //gets an item
        public InventoryItem Get(int row, int col)
        {
            return mItems[row, col];
        }

        //add obj
        public void Add(Atom atom)
        {
            // Counts a collected atom by its ConfigType without the easter-egg check done in
            // PickUp.
            mPrimitivesCollected[atom.ConfigType]++;
        }

        public void Bond(InventoryItem item)
        {
            // Bond performs no affordability or Equipped check of its own; those tests are in
            // _CanCreate and _CanCreateSpecial.
            mPrimitivesCollected.RemoveCollection(item.ClusterConfig.RequiredPrimitives);
            item.Equipped = true;

            if (OnItemBonded != null)
            {
                OnItemBonded(item);
            }
        }

        public void Bond(Clusters.AtomCluster cluster)
        {
            InventoryItem lItem;

            // Special clusters are found by column alone, and grid clusters by row and column.
            if (cluster.ClusterConfig.IsSpecial)
                lItem = GetSpecialItem(cluster.ClusterConfig.Col);
            else
                lItem = Get(cluster.ClusterConfig.Row, cluster.ClusterConfig.Col);

            Bond(lItem);
        }

        public void Break(InventoryItem item)
        {
            // Adds the item's RequiredPrimitives back, the same collection that Bond removes.
            mPrimitivesCollected.AddCollection(item.ClusterConfig.RequiredPrimitives);
            item.Equipped = false;

            if (OnItemBroken != null)
            {
                OnItemBroken(item);
            }
        }

        public void Break(Clusters.AtomCluster cluster)
        {
            InventoryItem lItem;

            // Uses the same lookup as the cluster overload of Bond.
            if (cluster.ClusterConfig.IsSpecial)
                lItem = GetSpecialItem(cluster.ClusterConfig.Col);
            else
                lItem = Get(cluster.ClusterConfig.Row, cluster.ClusterConfig.Col);

            Break(lItem);
        }

        //checks if the item at the specific index has enough primitives
        public bool CanCreate(int row, int col)
        {
            // True only when the item is enabled, not equipped and affordable.
            return _CanCreate(row, col) != null;
        }

        public bool CanCreateSpecial(int index)
        {
            // Same test as CanCreate, but against the special-items row.
            return _CanCreateSpecial(index) != null;
        }

        /// <summary>
        /// Returns the configuration when the item can be crafted, and null when it is disabled,
        /// already equipped or short of any primitive.
        /// </summary>
        private ClusterConfiguration _CanCreate(int row, int col)
        {
            InventoryItem lItem = Get(row, col);

            //if its not enabled, break
            if (!lItem.Enabled || lItem.Equipped)
                return null;

            AtomCollection lNewCollection = lItem.ClusterConfig.RequiredPrimitives;

            //looks to see if there is at least one item that does not have enough required primitives
            //if matching pair exists, it returns the pair, otherwise returns null
            if (ConfigTypeHelper.FindFirstAtom(
                    delegate(ConfigType type)
                    {
                        // Example: needing 3 Attack while holding 2 makes 3 > 2 true, so
                        // FindFirstAtom finds a type and the method returns null.
                        return lNewCollection[type] > mPrimitivesCollected[type];
                    }) != null
                )
            {
                return null;
            }

            return lItem.ClusterConfig;
        }

        private ClusterConfiguration _CanCreateSpecial(int index)
        {
            // Same rules as _CanCreate, applied to mSpecialItems.
            InventoryItem lItem = GetSpecialItem(index);

            //if its not enabled, break
            if (!lItem.Enabled || lItem.Equipped)
                return null;

            AtomCollection lNewCollection = lItem.ClusterConfig.RequiredPrimitives;

            //looks to see if there is at least one item that does not have enough required primitives
            //if matching pair exists, it returns the pair, otherwise returns null
            if (ConfigTypeHelper.FindFirstAtom(
                    delegate(ConfigType type)
                    {
                        // True for any type whose requirement exceeds the stock held.
                        return lNewCollection[type] > mPrimitivesCollected[type];
                    }) != null
                )
            {
                return null;
            }

            return lItem.ClusterConfig;
        }

        public bool TryCreate(Clusters.AtomCluster cluster)
        {
            // Dispatches on IsSpecial in the same way as the cluster overloads of Bond and Break.
            if (cluster.ClusterConfig.IsSpecial)
                return TryCreateSpecial(cluster.ClusterConfig.Col);
            else
                return TryCreateCluster(cluster.ClusterConfig.Row, cluster.ClusterConfig.Col);
        }

        public bool TryCreateCluster(int row, int col)
        {
            ClusterConfiguration lConfig = _CanCreate(row, col);

            if (lConfig == null)
                return false;

            // Returns whatever AddConfig reports; TryCreateCluster itself spends no primitives.
            return GameWorld.Player.AddConfig(lConfig);
        }

        public bool TryCreateSpecial(int index)
        {
            ClusterConfiguration lConfig = _CanCreateSpecial(index);

            if (lConfig == null)
                return false;

            // Like TryCreateCluster, this spends no primitives itself.
            return GameWorld.Player.AddConfig(lConfig);
        }

        private InventoryItem LoadItem(ItemDescription itemDesc, bool isDebugMode, Assembly alnetixAssembly, int row, int col)
        {
            // Debug mode enables every item whatever its InitiallyEnabled value.
            InventoryItem item = new InventoryItem() { Enabled = isDebugMode || itemDesc.InitiallyEnabled };
            ClusterConfiguration clusterConfig = null;

            //create cluster configuration and load it up
            if (itemDesc.Name != "")
            {
                // The class name is formed by removing spaces from the item name, so "Plasma Gun"
                // would look up ConfigImpl.PlasmaGun; if no such type exists, CreateInstance
                // returns null.
                clusterConfig = alnetixAssembly.CreateInstance("Alnetix.World.Configurations.ConfigImpl." + itemDesc.Name.Replace(" ", "")) as ClusterConfiguration;
            }

            // Fallback when the name is empty or matches no class: items with a weapon type get a
            // GunConfig, and all others a plain ClusterConfiguration.
            if (clusterConfig == null)
            {
                if (itemDesc.WeaponType != WeaponType.None)
                    clusterConfig = new GunConfig();
                else
                    clusterConfig = new ClusterConfiguration();
            }

            // Reflection-created GunConfig subclasses also receive the weapon type here.
            if (clusterConfig is GunConfig)
            {
                (clusterConfig as GunConfig).GunType = itemDesc.WeaponType;
            }
            //set name, description, initiallyenabled, and cluster type
            clusterConfig.Row = row;
            clusterConfig.Col = col;
            clusterConfig.Name = itemDesc.Name;
            // Turns the literal two-character sequence backslash-n from the description into real
            // line breaks.
            clusterConfig.Description = itemDesc.Description.Replace("\\n", "\n");
            clusterConfig.ClusterType = itemDesc.Type;

            ConfigTypeHelper.ForEachAtom(
                delegate(ConfigType configType)
                {
                    // Copies the required atom count and stat boost for every atom type into the
                    // configuration.
                    clusterConfig.RequiredPrimitives[configType] = itemDesc.GetRequiredAtoms(configType);
                    clusterConfig.Stats[configType] = itemDesc.GetStatBoost(configType).Value;
                }
            );

            // Called after row, column, name, requirements and stats are set, so initialization
            // sees the complete configuration.
            clusterConfig.InitializeCluster();
            item.ClusterConfig = clusterConfig;

            return item;
        }

        #endregion
    }
}
