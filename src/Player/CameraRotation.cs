using UnityEngine;

namespace Player
{
    /// <summary>
    /// Rotates the child camera transform on the pitch axis (X) based on mouse Y input,
    /// clamped to the configured pitch range.
    /// </summary>
    public class CameraRotation : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Transform of the child camera to rotate vertically.")]
        private Transform _cameraTransform;

        [SerializeField]
        [Tooltip("Vertical look sensitivity in degrees per unit of mouse input.")]
        private float _sensitivity = 3f;

        [SerializeField]
        [Range(-90f, 0f)]
        [Tooltip("Maximum upward pitch angle in degrees (negative = up).")]
        private float _pitchMin = -80f;

        [SerializeField]
        [Range(0f, 90f)]
        [Tooltip("Maximum downward pitch angle in degrees (positive = down).")]
        private float _pitchMax = 80f;

        private float _currentPitch;

        /// <summary>
        /// Called by PlayerController to update the active sensitivity from settings.
        /// </summary>
        public void SetSensitivity(float sensitivity) => _sensitivity = sensitivity;

        /// <summary>
        /// Called by PlayerController. Applies vertical camera rotation from mouse Y input.
        /// </summary>
        /// <param name="mouseY">Raw vertical mouse delta from PlayerInput.</param>
        public void Tick(float mouseY)
        {
            // Subtracting makes positive mouse Y pitch the camera up, since negative X rotation
            // looks upward. The delta is already per frame, so it is not scaled by frame time; for
            // example, 0.1 input at 3 sensitivity gives a 0.3 degree change.
            _currentPitch -= mouseY * _sensitivity;
            // Clamping the stored angle rather than the transform keeps the pitch from
            // accumulating beyond the limits, so reversing the mouse responds at once.
            _currentPitch = Mathf.Clamp(_currentPitch, _pitchMin, _pitchMax);
            // The rotation is rebuilt from the pitch alone, so any yaw or roll set on the camera
            // locally is overwritten each tick.
            _cameraTransform.localRotation = Quaternion.Euler(_currentPitch, 0f, 0f);
        }
    }
}
