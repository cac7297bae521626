namespace GameStateManagement
{
    /// <summary>
    /// Screen state enum used by GameSCreen class to identify the current state
    /// of the screen.
    /// </summary>
    public enum ScreenState
    {
        /// <summary>
        /// The two transition states sit between the Active and Hidden resting states.
        /// </summary>
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
