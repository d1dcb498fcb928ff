using Transitions;
using UnityEngine;

namespace Interactable
{
    /// <summary>
    /// A door that, once bound by its owning Hall's HallTransitions, participates
    /// in the peek/transit flow: opening begins a peek through the TransitSystem,
    /// and crossing the threshold moves the player to the next hall.
    /// </summary>
    public class TransitionDoor : Door
    {
        [SerializeField]
        [Tooltip("Trigger on the current-hall side of the threshold. Player enters this first when crossing.")]
        private DoorTrigger _enterTrigger;

        [SerializeField]
        [Tooltip("Trigger on the next-hall side of the threshold. Crossing completes when the player has left _enterTrigger and is inside this one.")]
        private DoorTrigger _exitTrigger;

        private HallData _hall;
        private Transition _transition;
        private bool _bound;

        public HallData Hall => _hall;
        public Transition CurrentTransition => _transition;
        public bool IsBound => _bound;

        public void BindTransition(HallData hall, Transition transition)
        {
            _hall = hall;
            _transition = transition;
            _bound = true;
        }

        public override void Interact()
        {
            if (!_bound)
            {
                Debug.LogError($"[TransitionDoor] '{name}' is not bound to a Transition; make sure HallTransitions on the owning hall references this door's Transform as an anchor.", this);
                return;
            }

            TransitSystem transitSystem = TransitSystem.Instance;
            if (transitSystem == null)
                return;

            // Only doors of the hall the TransitSystem holds as current respond, so doors of a
            // hall loaded beside it stay inert.
            if (_hall != transitSystem.CurrentHall)
                return;

            if (_isOpen)
            {
                Close();
                return;
            }

            // The door opens only if the TransitSystem accepts the peek; the out value is
            // discarded.
            if (transitSystem.TryBeginPeek(this, out _))
                Open();
        }

        /// <summary>
        /// Every close, including auto-close and ForceClose, ends any peek this door began.
        /// </summary>
        public override void Close()
        {
            // base.Close returns early when already closed, but the peek is still cancelled.
            base.Close();
            if (TransitSystem.Instance != null)
                TransitSystem.Instance.CancelPeek(this);
        }

        /// <summary>
        /// Called when the player's presence in the threshold triggers changes.
        /// Commits the transit once the player has left the enter trigger
        /// and is inside the exit trigger.
        /// </summary>
        public void OnTriggerChanged()
        {
            // Crossing commits only once the player is out of the enter trigger and inside the
            // exit trigger, so standing in both triggers does not count.
            if (_enterTrigger.IsPlayerInTrigger)
                return;

            if (!_exitTrigger.IsPlayerInTrigger)
                return;

            if (TransitSystem.Instance != null)
                TransitSystem.Instance.PlayerMovedToNextHall(this);
        }
    }
}
