using System.Linq;
using AlnetixUtil;

namespace Alnetix.World
{
    /// <summary>
    /// Collection of atoms whose size matches the number of atoms
    /// </summary>
    public class AtomCollection
    {
        // number of each atom in the collection
        int[] mAtoms = new int[ConfigTypeHelper.NumAtoms];

        /// <summary>
        /// Constructor with args
        /// </summary>
        public AtomCollection(ConfigType t, int num)
        {
            // Sets only this atom type; every other count starts at zero.
            this[t] = num;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public AtomCollection()
        {
        }

        /// <summary>
        /// Number of each atom in the collection
        /// </summary>
        public int[] Atoms { get { return mAtoms; } }

        /// <summary>
        /// Indexor
        /// </summary>
        public int this[ConfigType type]
        {
            // Indexed by the enum's integer value, so ConfigType values must be below NumAtoms.
            get { return mAtoms[(int)type]; }
            set { mAtoms[(int)type] = value; }
        }

        /// <summary>
        /// Method add
        /// </summary>
        /// <param name="t">Config type</param>
        /// <param name="num">Number of atoms</param>
        public void Add(ConfigType t, int num)
        {
            // Replaces the stored count for t rather than adding to it; Add(t) is the overload
            // that increments.
            this[t] = num;
        }

        /// <summary>
        /// Add an atom
        /// </summary>
        /// <param name="t">Config type</param>
        public void Add(ConfigType t)
        {
            this[t]++;
        }

        /// <summary>
        /// Adds a collection of atoms together
        /// </summary>
        public void AddCollection(AtomCollection collection)
        {
            for (int i = 0; i < mAtoms.Length; i++)
            {
                // Both arrays have NumAtoms entries, so indexes line up; a null collection throws.
                mAtoms[i] += collection.mAtoms[i];
            }
        }

        /// <summary>
        /// Removes a collection of atoms from the current collection
        /// </summary>
        public void RemoveCollection(AtomCollection collection)
        {
            for (int i = 0; i < mAtoms.Length; i++)
            {
                // Counts are not clamped and go negative when more are removed than held; for
                // example, 2 minus 5 leaves -3.
                mAtoms[i] -= collection.mAtoms[i];
            }
        }
    }
}
