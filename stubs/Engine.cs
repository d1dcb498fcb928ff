// A plain stand-in for the Unity engine, not the engine: the frame loop that the start calls, game
// time, the log, the cursor and PlayerPrefs kept in a small text file.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    /// <summary>Not an engine type: the handle the start uses to run frames.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>One frame: input, Start, Update, coroutines, LateUpdate, then triggers.</summary>
        public static void Step()
        {
            Time.frameCount++;
            InputAction.Update();
            foreach (MonoBehaviour b in Live().Where(b => !b.started))
            {
                if (!b.enabled) continue;
                b.started = true;
                b.Send("Start");
            }
            Send("Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (coroutines.Contains(c) && !c.Step()) coroutines.Remove(c);
            }
            Send("LateUpdate");
            Physics.CheckTriggers();
        }

        /// <summary>Destroys every object and clears input, time and triggers, for a fresh scene.</summary>
        public static void Reset()
        {
            foreach (GameObject root in objects.Where(o => o.transform.parent == null).ToList()) root.DestroyNow();
            coroutines.Clear();
            InputAction.Reset();
            Physics.Reset();
            Time.frameCount = 0;
            Time.deltaTime = 0.02f;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        private static List<MonoBehaviour> Live() => objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();

        private static void Send(string message)
        {
            foreach (MonoBehaviour b in Live())
            {
                if (b.enabled && b.started) b.Send(message);
            }
        }
    }

    public static class Time
    {
        /// <summary>Settable here, unlike the engine's, so that a test can run another frame rate.</summary>
        public static float deltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message, Object context = null) => System.Console.WriteLine(message);
        public static void LogWarning(object message, Object context = null) => System.Console.WriteLine("Warning: " + message);
        public static void LogError(object message, Object context = null) => System.Console.WriteLine("Error: " + message);
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    /// <summary>Kept as key=value lines in the file at path, written on every change.</summary>
    public static class PlayerPrefs
    {
        private static string _path = "playerprefs.txt";
        private static Dictionary<string, float> _values;

        /// <summary>Not an engine member: where the file is (playerprefs.txt in the working folder).</summary>
        public static string path
        {
            get => _path;
            set => (_path, _values) = (value, null);
        }

        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out float v) ? v : defaultValue;

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
            File.WriteAllLines(_path, Values.Select(kv => kv.Key + "=" + kv.Value.ToString("R", CultureInfo.InvariantCulture)));
        }

        private static Dictionary<string, float> Values => _values ??= File.Exists(_path)
            ? File.ReadLines(_path).Select(line => line.Split('=', 2))
                .ToDictionary(kv => kv[0], kv => float.Parse(kv[1], CultureInfo.InvariantCulture))
            : new Dictionary<string, float>();
    }
}
