using UnityEngine;

namespace Player
{
    /// <summary>
    /// Handles horizontal player movement and rotation.
    /// </summary>
    [RequireComponent(typeof(CharacterController))]
    public class CharacterMovement : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Movement speed in units per second.")]
        private float _moveSpeed = 5f;

        [SerializeField]
        [Tooltip("Horizontal rotation sensitivity in degrees per unit of mouse input.")]
        private float _rotationSensitivity = 3f;

        [SerializeField]
        [Tooltip("Interval in seconds between footstep sounds while moving.")]
        private float _stepInterval = 0.5f;

        private CharacterController _controller;
        private float _stepTimer;

        private void Awake()
        {
            _controller = GetComponent<CharacterController>();
        }

        /// <summary>
        /// Called by PlayerController to update the active sensitivity from settings.
        /// </summary>
        public void SetSensitivity(float sensitivity) => _rotationSensitivity = sensitivity;

        /// <summary>
        /// Called externally by PlayerController. Applies horizontal movement and rotation.
        /// </summary>
        /// <param name="moveInput">Normalized movement axes from PlayerInput.</param>
        /// <param name="mouseX">Raw horizontal mouse delta from PlayerInput.</param>
        public void Tick(Vector2 moveInput, float mouseX)
        {
            ApplyMovement(moveInput);
            ApplyRotation(mouseX);
        }

        private void ApplyMovement(Vector2 moveInput)
        {
            Vector3 move = transform.right * moveInput.x + transform.forward * moveInput.y;
            // SimpleMove applies gravity itself and ignores Y, so the move vector only needs
            // horizontal axes; normalizing keeps diagonal speed equal to straight speed.
            _controller.SimpleMove(move.normalized * _moveSpeed);

            if (moveInput != Vector2.zero)
            {
                // The timer counts down only while there is input, so one footstep plays per
                // interval of continuous movement.
                _stepTimer -= Time.deltaTime;
                if (_stepTimer <= 0f)
                {
                    AudioManager.instance?.PlayRandomFootstep();
                    _stepTimer = _stepInterval;
                }
            }
            else
            {
                // Resetting to zero makes the first step sound play on the very first moving frame
                // after standing still.
                _stepTimer = 0f;
            }
        }

        private void ApplyRotation(float mouseX)
        {
            // The mouse delta is already per frame, so it is not scaled by frame time; sensitivity
            // alone sets the degrees turned.
            float deltaYaw = mouseX * _rotationSensitivity;
            transform.Rotate(Vector3.up, deltaYaw);
        }
    }
}
