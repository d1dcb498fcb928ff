/*
 * Each tick casts a ray from the centre of the camera's view and keeps whatever interactable the
 * first hit within range belongs to as the current target. It shows the hand icon while a target
 * exists and calls that target's Interact when interact is pressed. The target is refreshed before
 * the press is handled, so a press acts on what is under the crosshair this frame.
 */
using Interactable;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Handles raycast-based interaction detection and execution.
    /// </summary>
    public class InteractionSystem : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Camera from which the interaction ray is cast.")]
        private Camera _camera;

        [SerializeField]
        [Tooltip("Maximum distance in units at which an interactable object can be detected.")]
        private float _interactDistance = 2.5f;

        [SerializeField]
        [Tooltip("Layer mask used to filter which objects the ray can hit.")]
        private LayerMask _interactableMask = ~0;

        [SerializeField]
        [Tooltip("UI GameObject showing the interaction hand icon.")]
        private GameObject _handIcon;

        private IInteractable _currentTarget;

        /// <summary>
        /// Called externally by PlayerController. Orchestrates raycast detection.
        /// </summary>
        public void Tick(bool interactPressed)
        {
            UpdateTarget();

            if (interactPressed && _currentTarget != null)
            {
                _currentTarget.Interact();
            }
        }

        private void UpdateTarget()
        {
            Ray ray = _camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
            if (Physics.Raycast(ray, out RaycastHit hit, _interactDistance, _interactableMask))
            {
                // GetComponentInParent lets a hit on a child collider reach an interactable on an
                // ancestor; if the nearest collider has none, the target is null even when an
                // interactable lies behind it.
                _currentTarget = hit.collider.GetComponentInParent<IInteractable>();
            }
            else
            {
                _currentTarget = null;
            }

            if (_handIcon != null)
            {
                _handIcon.SetActive(_currentTarget != null);
            }
        }
    }
}
