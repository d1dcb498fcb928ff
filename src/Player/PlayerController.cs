/*
 * Registers itself as the static instance and locks and hides the cursor. Each frame it passes the
 * PlayerInput values to movement, camera pitch and interaction, in that order, unless Blocked is
 * set. Horizontal look turns the body, and vertical look pitches the camera.
 */
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Orchestrator for the Player module.
    /// Reads input from PlayerInput and delegates to movement, camera rotation,
    /// and interaction modules.
    /// </summary>
    [RequireComponent(typeof(PlayerInput))]
    [RequireComponent(typeof(CharacterMovement))]
    [RequireComponent(typeof(CameraRotation))]
    [RequireComponent(typeof(InteractionSystem))]
    public class PlayerController : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake with no duplicate check, so the last PlayerController to wake is the
        /// one this field holds.
        /// </summary>
        public static PlayerController instance;

        private PlayerInput _playerInput;
        private CharacterMovement _characterMovement;
        private CameraRotation _cameraRotation;
        private InteractionSystem _interactionSystem;

        public bool Blocked { get; set; }
        public CharacterMovement Movement => _characterMovement;
        public CameraRotation CameraRot => _cameraRotation;

        private void Awake()
        {
            instance = this;
            _playerInput = GetComponent<PlayerInput>();
            _characterMovement = GetComponent<CharacterMovement>();
            _cameraRotation = GetComponent<CameraRotation>();
            _interactionSystem = GetComponent<InteractionSystem>();

            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }

        private void Update()
        {
            // While blocked, none of the three modules tick: no movement, look, footsteps or
            // interaction, and the hand icon keeps its last state.
            if (Blocked)
                return;

            _characterMovement.Tick(_playerInput.MoveInput, _playerInput.LookInput.x);
            _cameraRotation.Tick(_playerInput.LookInput.y);
            _interactionSystem.Tick(_playerInput.IsInteractPressed);
        }
    }
}
