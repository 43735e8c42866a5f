namespace AlnetixUtil
{
    /// <summary>
    /// Enumeration of the kinds of cluster an inventory item can represent.
    /// </summary>
    public enum ClusterType
    {
        /// <summary>
        /// Cluster type for a generic battery item that applies a stat boost
        /// but has no effect other thna that.
        /// </summary>
        BatteryCluster,
        /// <summary>
        /// Cluster type for an item that causes the player to appear to emit an
        /// engine animation from its tail.
        /// </summary>
        EngineCluster,
        /// <summary>
        /// Cluster type for an item that causes the player to appear to have
        /// a gun sicking out of it.
        /// </summary>
        GunCluster,
        /// <summary>
        /// Cluster type for an item that causes the player to appear to have something
        /// orbiting it, such as a shiny ball.
        /// </summary>
        OrbitingCluster,
        /// <summary>
        /// Cluster type for an item that causes the player to appear to have a
        /// shield, sometimes causing enemies to bounce off the player or the player to
        /// do rebound damage to enemies (eg spikey shield).
        /// </summary>
        ShieldCluster,
        /// <summary>
        /// Cluster type for an item that causes the player to appear to have
        /// thrusters expelling particles in another direction (for dodging).
        /// </summary>
        ThrusterCluster
    };
}
