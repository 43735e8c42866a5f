namespace AlnetixUtil
{
    /// <summary>
    /// Class containing the list of item descriptions.
    /// </summary>
    public class InventoryDescription
    {
        /// <summary>
        /// Row and column counts both equal the number of atom types, giving a square grid; with
        /// seven atoms that is 49 items.
        /// </summary>
        private static readonly int RowSize = ConfigTypeHelper.NumAtoms;
        private static readonly int ColSize = ConfigTypeHelper.NumAtoms;
        /// <summary>
        /// Indexed by row, so it needs one entry per atom type in ConfigType order; a shorter array
        /// throws in the constructor.
        /// </summary>
        private static readonly ClusterType[] gDefaultClusterTypes = {
            ClusterType.GunCluster,      //attack
            ClusterType.ThrusterCluster, //agility
            ClusterType.EngineCluster,   //speed
            ClusterType.OrbitingCluster, //gravity
            ClusterType.OrbitingCluster, //Capacity
            ClusterType.ShieldCluster,   //Defense
            ClusterType.OrbitingCluster  //Stealth
        };

        /// <summary>
        /// Constructs an InventoryDesription with a RowSize * ColSize list of
        /// default-initialized item descriptions.
        /// </summary>
        public InventoryDescription()
        {
            Items = new ItemDescription[RowSize * ColSize];
            for(int i = 0; i < RowSize; ++i)
            {
                for(int j = 0; j < ColSize; ++j)
                {
                    ItemDescription desc = new ItemDescription
                    {
                        Name = string.Format("Item {0}, {1}", i, j),
                        Description = "Unknown Item",
                        InitiallyEnabled = j < 3,
                        Type = gDefaultClusterTypes[i],
                        WeaponType = WeaponType.None
                    };
                    // Row picks the atom kind, column picks the count: item (2, 0) needs one Speed
                    // atom, item (2, 4) needs five.
                    desc.SetRequiredAtoms((ConfigType)i, j + 1);
                    // Row-major index; valid only because RowSize equals ColSize, so row * RowSize
                    // matches row * ColSize.
                    Items[i * RowSize + j] = desc;
                }
            }
        }

        /// <summary>
        /// Array indexer, used for accessing the items in row-major order.
        /// </summary>
        public ItemDescription this[int row, int col]
        {
            get
            {
                // No bounds check per axis: a col past the row end silently reads the next row's
                // item.
                return Items[row * RowSize + col];
            }
            set
            {
                Items[row * RowSize + col] = value;
            }
        }

        /// <summary>
        /// Item descriptions in the inventory.  Use this variable for edit-in-place
        /// operations on specific item descriptions.
        /// </summary>
        public ItemDescription[] Items { get; set; }
    }
}
