namespace Alnetix
{
    /// <summary>
    /// Constants shared across the game.
    /// </summary>
    static class AlnetixConstants
    {
        /// <summary>
        /// The slot a pie menu reports when its centre (the back icon) is clicked. Slots 0 and up
        /// are real slices and -1 means none, so this is -2; PickProfileScreen subclasses close on
        /// it.
        /// </summary>
        public const int GoBackPieSlot = -2;
    }
}
