using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using Transitions;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The start: does the engine's part. It builds the scene, activates it, runs frames from typed
/// commands and shows the screen as text after each one.
/// </summary>
public sealed class Game
{
    public const string Usage =
        "usage: KEY... [FRAMES] (keys: w a s d e g l h f esc) | look DX DY [FRAMES] | wait SECONDS | slider NAME VALUE | menu ITEM | quit";

    public readonly GameScene Scene = new GameScene();
    private readonly Dictionary<string, bool> _shown = new Dictionary<string, bool>();
    private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

    public Game()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scene.Root.SetActive(true);
        Engine.Step();
        Show();
    }

    public static void Main()
    {
        var game = new Game();
        Console.WriteLine(Usage);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit") game.Do(line);
    }

    /// <summary>Runs one command line, then shows the screen; an unknown line prints the usage.</summary>
    public void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        if (!Run(words))
        {
            Console.WriteLine(Usage);
            return;
        }
        Show();
    }

    private bool Run(string[] w)
    {
        switch (w[0])
        {
            case "look" when (w.Length == 3 || w.Length == 4) && Number(w[1], out float dx) && Number(w[2], out float dy):
                int frames = 1;
                if (w.Length == 4 && !int.TryParse(w[3], out frames)) return false;
                Mouse.current.delta = new Vector2(dx, dy);
                Frames(frames);
                Mouse.current.delta = Vector2.zero;
                Frames(1);
                return true;
            case "wait" when w.Length == 2 && Number(w[1], out float seconds):
                Frames((int)MathF.Round(seconds / Time.deltaTime));
                return true;
            case "slider" when w.Length == 3 && Scene.Sliders.TryGetValue(w[1], out var slider) && Number(w[2], out float value):
                slider.value = value;
                return true;
            case "menu" when w.Length > 1:
                return Menu(string.Join(" ", w.Skip(1)));
            default:
                return Hold(w);
        }
    }

    /// <summary>Holds the keys together for the frames given (1 if left out), then releases them for a frame.</summary>
    private static bool Hold(string[] w)
    {
        bool counted = int.TryParse(w[^1], out int frames) && w.Length > 1;
        if (!counted) frames = 1;
        KeyControl[] keys = w.Take(counted ? w.Length - 1 : w.Length).Select(Key).ToArray();
        if (keys.Any(k => k == null)) return false;
        foreach (KeyControl key in keys) key.isPressed = true;
        Frames(frames);
        foreach (KeyControl key in keys) key.isPressed = false;
        Frames(1);
        return true;
    }

    private static KeyControl Key(string name)
    {
        Keyboard kb = Keyboard.current;
        switch (name)
        {
            case "w": return kb.wKey;
            case "a": return kb.aKey;
            case "s": return kb.sKey;
            case "d": return kb.dKey;
            case "e": return kb.eKey;
            case "g": return kb.gKey;
            case "l": return kb.lKey;
            case "h": return kb.hKey;
            case "f": return kb.fKey;
            case "esc": return kb.escapeKey;
            default: return null;
        }
    }

    /// <summary>Runs the behaviour method marked with this [ContextMenu] item, as the editor's menu does.</summary>
    private static bool Menu(string item)
    {
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsByType<MonoBehaviour>(FindObjectsInactive.Include, FindObjectsSortMode.None))
        {
            MethodInfo method = behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.GetCustomAttributes<ContextMenu>().Any(a => a.menuItem == item));
            if (method == null) continue;
            method.Invoke(behaviour, null);
            return true;
        }
        return false;
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step();
    }

    /// <summary>Rounded, with -0 shown as 0.</summary>
    private static float R(float value, int digits = 2) => MathF.Round(value, digits) + 0f;

    private static bool Number(string s, out float value) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    /// <summary>Objects shown and hidden since the last screen, changed texts, and a status line.</summary>
    private void Show()
    {
        foreach (Transform t in UnityEngine.Object.FindObjectsByType<Transform>(FindObjectsInactive.Include, FindObjectsSortMode.None))
        {
            if (t.parent == null) continue;
            string path = t.name;
            for (Transform p = t.parent; p.parent != null; p = p.parent) path = p.name + "/" + path;
            bool on = t.gameObject.activeInHierarchy;
            if (_shown.TryGetValue(path, out bool was) ? was != on : on) Console.WriteLine((on ? "+ " : "- ") + path);
            _shown[path] = on;

            string text = t.GetComponent<TMP_Text>()?.text;
            if (text == null || _texts.GetValueOrDefault(path) == text) continue;
            Console.WriteLine($"  {path}: \"{text}\"");
            _texts[path] = text;
        }

        Vector3 pos = Scene.Player.position, facing = Scene.Player.forward, look = Scene.Camera.forward;
        float yaw = (MathF.Atan2(facing.x, facing.z) / Mathf.Deg2Rad + 360f) % 360f;
        float pitch = MathF.Asin(Math.Clamp(-look.y, -1f, 1f)) / Mathf.Deg2Rad;
        Console.WriteLine($"[status] pos ({R(pos.x)}, {R(pos.y)}, {R(pos.z)}) facing {R(yaw, 0)} deg pitch {R(pitch, 0)} deg cursor {Cursor.lockState} " +
                          $"hall {TransitSystem.Instance?.CurrentHall?.HallID ?? "none"}");
    }
}
