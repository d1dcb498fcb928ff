using System.Collections;
using UnityEngine;

namespace Interactable
{
    /// <summary>
    /// Simple hinged door that swaps between a closed-looking prefab variant and an open-looking
    /// prefab variant when the player interacts with it. Each prefab root is expected to already
    /// contain the correct hinge geometry; this script only enables/disables the two roots.
    /// </summary>
    /// <remarks>
    /// When opening, the open visual is shown 0.3 s after the door sound plays. The door
    /// then auto-closes 5 s after it was opened. Interact() closes the door if it's open.
    /// </remarks>
    public class Door : MonoBehaviour, IInteractable
    {
        [SerializeField]
        [Tooltip("Root GameObject of the closed door prefab variant.")]
        protected GameObject _closedVisual;
        [SerializeField]
        [Tooltip("Root GameObject of the open door prefab variant.")]
        protected GameObject _openVisual;

        protected bool _isOpen;
        private Coroutine _autoCloseRoutine;
        private Coroutine _openRoutine;
        protected const float AutoCloseSeconds = 5f;

        public bool IsOpen => _isOpen;

        protected virtual void Awake()
        {
            _closedVisual.SetActive(true);
            _openVisual.SetActive(false);
            _isOpen = false;
        }

        // Deactivating stops the pending open, so it no longer holds off the next one.
        private void OnDisable() => _openRoutine = null;

        public virtual void Interact()
        {
            if (_isOpen)
                Close();
            else
                Open();
        }

        /// <summary>
        /// Closes this door and swaps back to the closed visual. No-op if already closed.
        /// </summary>
        public virtual void Close()
        {
            // Guarding here makes repeated Close calls, including ForceClose and the auto-close,
            // play no extra sound.
            if (!_isOpen) return;

            if (_autoCloseRoutine != null)
            {
                StopCoroutine(_autoCloseRoutine);
                _autoCloseRoutine = null;
            }

            _openVisual.SetActive(false);
            _closedVisual.SetActive(true);
            _isOpen = false;
            AudioManager.instance?.PlayRandomDoorOpen();
        }

        /// <summary>
        /// Closes this door; same as Close().
        /// </summary>
        public void ForceClose()
        {
            Close();
        }

        protected virtual void Open()
        {
            // The open state is set only after the delay, so the pending open is checked too; a
            // second Interact during those 0.3 s starts no other open coroutine.
            if (_isOpen || _openRoutine != null) return;
            AudioManager.instance?.PlayRandomDoorOpen();
            _openRoutine = StartCoroutine(OpenDelayed());
        }

        private IEnumerator OpenDelayed()
        {
            // The open visual appears 0.3 s after the sound starts.
            yield return new WaitForSeconds(0.3f);
            _openRoutine = null;
            _closedVisual.SetActive(false);
            _openVisual.SetActive(true);
            _isOpen = true;
            // The handle is kept so that a manual Close cancels the pending auto-close.
            _autoCloseRoutine = StartCoroutine(AutoClose());
        }

        private IEnumerator AutoClose()
        {
            yield return new WaitForSeconds(AutoCloseSeconds);
            // The handle is cleared before Close so that Close does not stop the coroutine that is
            // running it.
            _autoCloseRoutine = null;
            Close();
        }
    }
}
