// Stand-in for Unity's small static services: Time, Input, Debug, Application, Screen, Cursor, Resources, PlayerPrefs,
// the yield instructions and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        static float scale = 1;
        public static float time { get; private set; }
        public static float deltaTime => Engine.FrameTime * scale;
        /// <summary>
        /// This follows the frame time and cannot be set here; in Unity fixedDeltaTime is its own
        /// settable step, 0.02 seconds by default.
        /// </summary>
        public static float fixedDeltaTime => Engine.FrameTime * scale;
        public static float unscaledDeltaTime => Engine.FrameTime;
        public static float timeScale { get { return scale; } set { scale = value; } }
        public static int frameCount => Engine.frame;
        internal static void Advance() { time += deltaTime; }
    }

    public enum KeyCode
    {
        None, Escape, Space, Return, Tab, Backspace, LeftShift,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        UpArrow, DownArrow, LeftArrow, RightArrow
    }

    /// <summary>Input as the player sets it: held keys and buttons; Down and Up are derived per frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3], buttonsBefore = new bool[3];
        static float scroll, scrollNow;
        public static Vector3 mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        /// <summary>Set by the player while the pointer is over a UI element: no world OnMouseDown then.</summary>
        public static bool pointerOverUI;

        public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
        public static void SetMouseButton(int button, bool down) { buttons[button] = down; }
        public static void SetScroll(float value) { scroll = value; }
        internal static void BeginFrame() { scrollNow = scroll; scroll = 0; }
        internal static void EndFrame()
        {
            before.Clear();
            before.UnionWith(held);
            Array.Copy(buttons, buttonsBefore, buttons.Length);
        }

        public static KeyCode Parse(string name)
        {
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);
        public static bool GetKey(string name) => GetKey(Parse(name));
        public static bool GetKeyDown(string name) => GetKeyDown(Parse(name));
        public static bool GetKeyUp(string name) => GetKeyUp(Parse(name));
        public static bool GetMouseButton(int b) => buttons[b];
        public static bool GetMouseButtonDown(int b) => buttons[b] && !buttonsBefore[b];
        public static bool GetMouseButtonUp(int b) => !buttons[b] && buttonsBefore[b];
        /// <summary>
        /// Every axis except the scroll wheel reads 0 here; Unity gives input for axes such as
        /// Horizontal and throws for axis names that are not set up.
        /// </summary>
        public static float GetAxis(string axis) => axis == "Mouse ScrollWheel" ? scrollNow : 0;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine(message); }
        /// <summary>
        /// The draw methods have empty bodies here; Unity draws these lines in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Application
    {
        public static string persistentDataPath => Path.GetFullPath(Engine.dataPath);
        public static void Quit() { Engine.quitRequested = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here; Unity reports the current window or display size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static bool visible = true;
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { }
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.prefabs.TryGetValue(path, out Object o) ? o : null;
        /// <summary>
        /// The type is ignored here; Unity returns only an asset of the given type at that path.
        /// </summary>
        public static Object Load(string path, Type type) => Load(path);
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    /// <summary>PlayerPrefs kept in a file in the data folder, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, string>();
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int i = line.IndexOf('=');
                    if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
                }
            }
            return values;
        }

        public static bool HasKey(string key) => Values().ContainsKey(key);
        public static float GetFloat(string key, float defaultValue = 0) =>
            Values().TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetFloat(string key, float value)
        {
            Values()[key] = value.ToString("R", CultureInfo.InvariantCulture);
            Save();
        }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values().Select(p => p.Key + "=" + p.Value));
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
