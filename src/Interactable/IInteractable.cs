namespace Interactable
{
    /// <summary>
    /// Contract for any object that can be interacted with via the player's raycast.
    /// </summary>
    public interface IInteractable
    {
        /// <summary>
        /// Triggered when the player interacts with this object.
        /// </summary>
        void Interact();
    }
}
