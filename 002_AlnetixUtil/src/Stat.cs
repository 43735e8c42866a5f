using System.ComponentModel;

namespace AlnetixUtil
{
    /// <summary>
    /// An object representing a number of stat points.
    /// </summary>
    public class Stat
    {
        /// <summary>
        /// Constructs an instance of Stat, initializing the coefficient to one.
        /// </summary>
        public Stat()
        {
            // A coefficient of one makes Value equal Base until changed; a zero default would make
            // every boost zero.
            Coeff = 1.0f;
        }

        /// <summary>
        /// Gets or sets the coefficient of the stat.
        /// </summary>
        [Description("Coefficient of the stat boost\nStat boost is calculated by Coeff * Base")]
        public float Coeff { get; set; }

        /// <summary>
        /// Gets or sets the base amount of stat points.
        /// </summary>
        [Description("Base of the stat boost\nStat boost is calculated by Coeff * Base")]
        public float Base { get; set; }

        /// <summary>
        /// Gets the derived value of the stat, which is the coefficient multiplied
        /// by the base value.
        /// </summary>
        [Description("Value of the stat boost\nStat boost is calculated by Coeff * Base")]
        [ReadOnly(false)]
        public float Value { get { return Coeff * Base; } }
    }
}
