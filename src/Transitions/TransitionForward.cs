namespace Transitions
{
    /// <summary>
    /// Which door of HallData participates in a forward-oriented transition.
    /// </summary>
    public enum TransitionForward
    {
        /// <summary>
        /// Central, Right and Left name the doors of a HallData.
        /// </summary>
        Central,
        Right,
        Left
    }
}
