using System;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions (in a Unity project the Input System generates this class from its
/// actions asset): the Player map with Move from W/A/S/D, Look from the mouse delta and Interact
/// on E.
/// </summary>
public class InputSystem_Actions : IDisposable
{
    public PlayerActions Player { get; } = new PlayerActions();

    public void Dispose() => Player.Disable();

    public class PlayerActions
    {
        public InputAction Move { get; }     = new InputAction("Move", ReadMove);
        public InputAction Look { get; }     = new InputAction("Look", () => Mouse.current.delta);
        public InputAction Interact { get; } = new InputAction("Interact", () => Keyboard.current.eKey.isPressed ? new Vector2(1f, 0f) : Vector2.zero);

        public void Enable()
        {
            Move.Enable();
            Look.Enable();
            Interact.Enable();
        }

        public void Disable()
        {
            Move.Disable();
            Look.Disable();
            Interact.Disable();
        }

        /// <summary>
        /// W/A/S/D as a 2D vector: x is right, y is forward. CharacterMovement normalizes it.
        /// </summary>
        private static Vector2 ReadMove()
        {
            Keyboard kb = Keyboard.current;
            float x = (kb.dKey.isPressed ? 1f : 0f) - (kb.aKey.isPressed ? 1f : 0f);
            float y = (kb.wKey.isPressed ? 1f : 0f) - (kb.sKey.isPressed ? 1f : 0f);
            return new Vector2(x, y);
        }
    }
}
