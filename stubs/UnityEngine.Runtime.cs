// Stand-in for the Unity engine (UnityEngine): input, time, cursor, language and IMGUI.
// IMGUI keeps what a frame draws as text; StandIn is the stand-in's own driver, in place of Unity's player loop.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum KeyCode { None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, F8 }
    public enum SystemLanguage { English, French, German, Spanish, Turkish, Italian }
    public enum CursorLockMode { None, Locked }

    public static class Input
    {
        internal static HashSet<KeyCode> Down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        /// <summary>Settable here, so a host or a test plays the player's language.</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
    }

    public static class Cursor
    {
        public static bool visible;
        public static CursorLockMode lockState = CursorLockMode.Locked;
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class GUI
    {
        internal static readonly List<string> Drawn = new List<string>();
        internal static readonly List<string> Clicks = new List<string>();

        public static Color color = Color.white;

        public static void Label(Rect position, string text) => Drawn.Add(text);
        public static void Box(Rect position, string text) => Drawn.Add(text);
        public static void DrawTexture(Rect position, Texture image) => Drawn.Add("<" + image.name + ">");

        /// <summary>True once for a click queued on this text.</summary>
        internal static bool Clicked(string text) => Clicks.Remove(text);
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void Label(string text) => GUI.Drawn.Add(text);

        public static bool Toggle(bool value, string text)
        {
            GUI.Drawn.Add((value ? "[x] " : "[ ] ") + text);
            return GUI.Clicked(text) ? !value : value;
        }

        public static float HorizontalSlider(float value, float leftValue, float rightValue)
        {
            GUI.Drawn.Add(string.Format(CultureInfo.InvariantCulture, "<slider {0} .. {1}: {2}>", leftValue, rightValue, value));
            return value;
        }
    }

    /// <summary>Stand-in only: what drives the engine here, in place of Unity's player loop.</summary>
    public static class StandIn
    {
        private static readonly List<KeyCode> Pressed = new List<KeyCode>();

        /// <summary>The text that the last frame drew with IMGUI, one line a control.</summary>
        public static string[] Screen => GUI.Drawn.ToArray();

        /// <summary>Queues a key press: the key is down in the next frame.</summary>
        public static void Press(KeyCode key) => Pressed.Add(key);

        /// <summary>Queues a click on the IMGUI control with this text: it acts in the next frame.</summary>
        public static void Click(string text) => GUI.Clicks.Add(text);

        /// <summary>Runs one frame: time moves, queued keys are down, then Update, LateUpdate and OnGUI on every active, enabled MonoBehaviour.</summary>
        public static void Frame(float seconds)
        {
            Time.time += seconds;
            Time.frameCount++;
            Input.Down = new HashSet<KeyCode>(Pressed);
            Pressed.Clear();
            foreach (string message in new[] { "Update", "LateUpdate", "OnGUI" })
            {
                if (message == "OnGUI") GUI.Drawn.Clear();
                foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
                    if (b != null && b.enabled && b.gameObject.activeInHierarchy) b.Send(message);
            }
            GUI.Clicks.Clear();
        }

        /// <summary>Destroys every object, assets included, for a new scene.</summary>
        public static void Clear()
        {
            foreach (Object o in Object.Live.ToArray()) Object.Destroy(o);
        }
    }
}
