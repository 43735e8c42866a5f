namespace Alnetix.UI.Screens
{
    /// <summary>
    /// Indicates the state that the screen is in.
    /// </summary>
    public enum ScreenState
    {
        /// <summary>
        /// Implicit values 0 to 3 in declared order, so TransitionOn is the default.
        /// </summary>
        TransitionOn,
        Active,
        TransitionOff,
        Hidden
    }
}
