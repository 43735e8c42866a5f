namespace AlnetixUtil
{
    /// <summary>
    /// Enumeration of possible atoms and other types of items.
    /// </summary>
    public enum ConfigType
    {
        /// <summary>
        /// Configuration type for items that increase attack.
        /// </summary>
        Attack,
        /// <summary>
        /// Configuration type for items that affect agility/dodging.
        /// </summary>
        Agility,
        /// <summary>
        /// Configuration type for items that affect firing speed/action economy.
        /// </summary>
        Speed,
        /// <summary>
        /// Configuration type for items that affect gravity.
        /// </summary>
        Gravity,
        /// <summary>
        /// Configuration type for items that increase the number of items you can carry.
        /// </summary>
        Capacity,
        /// <summary>
        /// Configuration type for items that increase survivibility (this is not armor).
        /// </summary>
        Defense,
        /// <summary>
        /// Config type for items that make the player experience finds more elusive/quieter.
        /// </summary>
        Stealth,
        /// <summary>
        /// Config type for non-atoms.
        /// </summary>
        Special
    };
}
