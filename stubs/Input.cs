// A plain stand-in for Unity's Input System, not the engine: keyboard and mouse state that the start
// sets, and input actions that read it once a frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class KeyControl
    {
        private bool _wasDown;

        /// <summary>Held down; the start sets it.</summary>
        public bool isPressed { get; set; }

        /// <summary>True on the first frame the key is held.</summary>
        public bool wasPressedThisFrame { get; private set; }

        internal void Sample() => (wasPressedThisFrame, _wasDown) = (isPressed && !_wasDown, isPressed);
    }

    public class Keyboard
    {
        public static Keyboard current { get; internal set; } = new Keyboard();

        public KeyControl wKey { get; } = new KeyControl();
        public KeyControl aKey { get; } = new KeyControl();
        public KeyControl sKey { get; } = new KeyControl();
        public KeyControl dKey { get; } = new KeyControl();
        public KeyControl eKey { get; } = new KeyControl();
        public KeyControl escapeKey { get; } = new KeyControl();
        public KeyControl gKey { get; } = new KeyControl();
        public KeyControl lKey { get; } = new KeyControl();
        public KeyControl hKey { get; } = new KeyControl();
        public KeyControl fKey { get; } = new KeyControl();

        internal void Sample()
        {
            foreach (KeyControl key in new[] { wKey, aKey, sKey, dKey, eKey, escapeKey, gKey, lKey, hKey, fKey }) key.Sample();
        }
    }

    public class Mouse
    {
        public static Mouse current { get; internal set; } = new Mouse();

        /// <summary>How far the mouse moved this frame; the start sets it.</summary>
        public Vector2 delta { get; set; }
    }

    /// <summary>
    /// An action reads its value once a frame (a button reads (1, 0) while held): performed fires
    /// when the value changes to non-zero, canceled when it returns to zero.
    /// </summary>
    public class InputAction
    {
        private static readonly List<InputAction> Enabled = new List<InputAction>();
        private readonly System.Func<Vector2> _read;
        private Vector2 _value;

        public InputAction(string name, System.Func<Vector2> read) => (this.name, _read) = (name, read);

        public string name { get; }
        public event System.Action<CallbackContext> performed;
        public event System.Action<CallbackContext> canceled;

        public void Enable()
        {
            if (!Enabled.Contains(this)) Enabled.Add(this);
        }

        public void Disable()
        {
            Enabled.Remove(this);
            _value = Vector2.zero;
        }

        internal static void Update()
        {
            Keyboard.current.Sample();
            foreach (InputAction action in Enabled.ToList())
            {
                Vector2 value = action._read();
                if (value == action._value) continue;
                action._value = value;
                (value != Vector2.zero ? action.performed : action.canceled)?.Invoke(new CallbackContext(value));
            }
        }

        internal static void Reset()
        {
            Enabled.Clear();
            Keyboard.current = new Keyboard();
            Mouse.current = new Mouse();
        }

        public readonly struct CallbackContext
        {
            private readonly Vector2 _value;
            internal CallbackContext(Vector2 value) => _value = value;
            public T ReadValue<T>() where T : struct => (T)(object)_value;
        }
    }
}
