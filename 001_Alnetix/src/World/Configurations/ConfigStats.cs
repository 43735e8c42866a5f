/*
 * Holds one float per ConfigType, indexed by the enum's int value. Instances compare by value, and
 * equal stat sets produce the same hash.
 */
using System;
using AlnetixUtil;

namespace Alnetix.World.Configurations
{
    class ConfigStats
    {
        public float this[ConfigType type]
        {
            get { return stats[(int)type]; }
            set { stats[(int)type] = value; }
        }

        /// <summary>
        /// Sized by ConfigTypeHelper.NumAtoms, so each ConfigType cast to int must be below this
        /// length.
        /// </summary>
        float[] stats = new float[ConfigTypeHelper.NumAtoms];

        #region public interface

        public sealed override int GetHashCode()
        {
            // From the values, as Equals compares them.
            int hash = 0;
            // For stats [a, b] the hash is a.GetHashCode() * 31 + b.GetHashCode().
            foreach (float stat in stats) hash = hash * 31 + stat.GetHashCode();
            return hash;
        }

        public sealed override bool Equals(object obj)
        {
            ConfigStats c = obj as ConfigStats;
            if (c == null)
                return base.Equals(obj);
            return Equals(c);
        }
        public bool Equals(ConfigStats b)
        {
            for (int i = 0; i < stats.Length; i++)
            {
                if (stats[i] != b.stats[i]) return false;
            }
            return true;
        }
        #endregion
    }
}
