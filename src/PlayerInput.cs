/*
 * Wraps a generated InputSystem_Actions object and exposes the Player map's move, look and
 * interact input as properties that other components poll. Callbacks update the values as actions
 * fire. Handlers are attached in OnEnable and detached in OnDisable, alongside enabling and
 * disabling the map.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerInput : MonoBehaviour
{
    private InputSystem_Actions _actions;

    public Vector2 MoveInput { get; private set; }
    public Vector2 LookInput { get; private set; }
    public bool IsInteractPressed { get; private set; }

    /// <summary>
    /// The actions object is created in Awake so it exists before OnEnable subscribes to it, and it
    /// is disposed in OnDestroy.
    /// </summary>
    private void Awake()       => _actions = new InputSystem_Actions();

    private void OnEnable()
    {
        _actions.Player.Enable();
        _actions.Player.Move.performed     += OnMovePerformed;
        _actions.Player.Move.canceled      += OnMoveCanceled;
        _actions.Player.Look.performed    += OnLookPerformed;
        _actions.Player.Look.canceled     += OnLookCanceled;
        _actions.Player.Interact.performed += OnInteractPerformed;
    }

    /// <summary>
    /// Interact is a one-frame pulse: the callback sets it and LateUpdate clears it after Update
    /// methods have had a chance to read it.
    /// </summary>
    private void LateUpdate() => IsInteractPressed = false;

    private void OnDisable()
    {
        _actions.Player.Move.performed     -= OnMovePerformed;
        _actions.Player.Move.canceled      -= OnMoveCanceled;
        _actions.Player.Look.performed     -= OnLookPerformed;
        _actions.Player.Look.canceled      -= OnLookCanceled;
        _actions.Player.Interact.performed -= OnInteractPerformed;
        _actions.Player.Disable();
    }

    private void OnDestroy() => _actions.Dispose();

    private void OnMovePerformed(InputAction.CallbackContext context) => MoveInput             = context.ReadValue<Vector2>();
    /// <summary>
    /// Canceled fires when the control returns to rest, so zeroing here stops the property from
    /// keeping the last performed value.
    /// </summary>
    private void OnMoveCanceled(InputAction.CallbackContext context)  => MoveInput             = Vector2.zero;
    private void OnLookPerformed(InputAction.CallbackContext context)  => LookInput            = context.ReadValue<Vector2>();
    private void OnLookCanceled(InputAction.CallbackContext context)  => LookInput            = Vector2.zero;
    private void OnInteractPerformed(InputAction.CallbackContext context) => IsInteractPressed = true;
}
