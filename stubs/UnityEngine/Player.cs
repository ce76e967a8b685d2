// Stand-in for Unity's engine (UnityEngine.dll): what the player sets up for the scripts: Time,
// Application, Screen, SystemInfo, Input (fed by the start), Debug and LayerMask.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public static class Time
    {
        internal static double s_Time;
        internal static float s_Step = 0.02f;
        static int s_FrameCount;

        internal static void Reset()
        {
            s_Time = 0;
            s_FrameCount = 0;
        }

        internal static void Advance()
        {
            s_FrameCount++;
            s_Time += s_Step;
        }

        /// <summary>
        /// deltaTime is the same s_Step every frame, and time grows by exactly that, unlike Unity,
        /// where frame times vary.
        /// </summary>
        public static float deltaTime { get { return s_Step; } }
        public static float time { get { return (float)s_Time; } }
        public static int frameCount { get { return s_FrameCount; } }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static RuntimePlatform s_Platform = RuntimePlatform.Android;
        internal static string s_DataPath = string.Empty;
        internal static string s_PersistentDataPath = string.Empty;
        internal static string s_Identifier = string.Empty;
        internal static readonly List<string> s_OpenedURLs = new List<string>();
        internal static LogCallback s_LogCallback;

        public static RuntimePlatform platform { get { return s_Platform; } }
        public static string dataPath { get { return s_DataPath; } }
        /// <summary>
        /// Always the Android form, whatever s_Platform is; Unity gives a plain folder path on the
        /// other platforms.
        /// </summary>
        public static string streamingAssetsPath { get { return "jar:file://" + s_DataPath + "!/assets"; } }
        public static string persistentDataPath { get { return s_PersistentDataPath; } }
        public static string identifier { get { return s_Identifier; } }
        public static int targetFrameRate { get; set; }

        public static void OpenURL(string url)
        {
            // The URL is only recorded and logged; nothing is opened, as Unity would.
            s_OpenedURLs.Add(url);
            Debug.Log("OpenURL " + url);
        }

        public static void Quit()
        {
            Runtime.s_QuitRequested = true;
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            s_LogCallback = handler;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        internal static int s_Width = 1080, s_Height = 1920;
        static int s_NextWidth, s_NextHeight;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static int sleepTimeout { get; set; }

        /// <summary>Takes effect at the end of the frame, as on a device.</summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The fullscreen argument is ignored, while Unity applies it.
            s_NextWidth = width;
            s_NextHeight = height;
        }

        internal static void ApplyResolution()
        {
            if (s_NextWidth > 0)
            {
                s_Width = s_NextWidth;
                s_Height = s_NextHeight;
                s_NextWidth = s_NextHeight = 0;
            }
        }
    }

    public static class SystemInfo
    {
        internal static string s_DeviceId = "device";

        public static string deviceUniqueIdentifier { get { return s_DeviceId; } }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
    }

    /// <summary>The touch screen and keys, fed by the start each frame.</summary>
    public static class Input
    {
        internal static bool s_Touching;
        internal static Vector3 s_Position;
        static Vector3 s_LastPosition;
        static Vector3 s_Delta;
        static bool s_WasTouching;
        internal static KeyCode s_KeyDown;
        static KeyCode s_KeyThisFrame;

        internal static void Reset()
        {
            s_Touching = s_WasTouching = false;
            s_Position = s_LastPosition = s_Delta = Vector3.zero;
            s_KeyDown = s_KeyThisFrame = KeyCode.None;
        }

        internal static void BeginFrame()
        {
            s_Delta = s_Touching && s_WasTouching ? s_Position - s_LastPosition : Vector3.zero;
            s_LastPosition = s_Position;
            s_WasTouching = s_Touching;
            // Only one key per frame can be down, since s_KeyDown holds a single key.
            s_KeyThisFrame = s_KeyDown;
            s_KeyDown = KeyCode.None;
        }

        public static Vector3 mousePosition { get { return s_Position; } }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_Touching;
        }

        /// <summary>"Mouse X" and "Mouse Y": the touch's movement this frame, scaled as Unity's axes are.</summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X": return s_Delta.x * 0.1f;
                case "Mouse Y": return s_Delta.y * 0.1f;
                // An unknown axis name gives 0 here, whereas Unity throws an ArgumentException for
                // an axis that is not set up.
                default: return 0;
            }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key != KeyCode.None && s_KeyThisFrame == key;
        }
    }

    public static class Debug
    {
        static readonly List<KeyValuePair<LogType, string>> s_Queued = new List<KeyValuePair<LogType, string>>();
        internal static TextWriter s_Out = Console.Error;

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }

        public static void LogException(Exception e)
        {
            Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        static void Write(LogType type, object message, string stack = "")
        {
            string text = message == null ? "Null" : message.ToString();
            if (!Runtime.IsMainThread)
            {
                // Unity hands log callbacks to the main thread; the line itself is written now.
                lock (s_Queued)
                {
                    s_Queued.Add(new KeyValuePair<LogType, string>(type, text));
                }
                lock (s_Out)
                {
                    s_Out.WriteLine(Prefix(type) + text);
                }
                return;
            }
            lock (s_Out)
            {
                s_Out.WriteLine(Prefix(type) + text);
            }
            Application.s_LogCallback?.Invoke(text, stack ?? string.Empty, type);
        }

        static string Prefix(LogType type)
        {
            return type == LogType.Log ? string.Empty : "[" + type + "] ";
        }

        internal static void Flush()
        {
            List<KeyValuePair<LogType, string>> queued;
            lock (s_Queued)
            {
                queued = new List<KeyValuePair<LogType, string>>(s_Queued);
                s_Queued.Clear();
            }
            foreach (KeyValuePair<LogType, string> q in queued)
            {
                Application.s_LogCallback?.Invoke(q.Value, string.Empty, q.Key);
            }
        }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>();
        internal static readonly HashSet<string> s_Tags = new HashSet<string>();
        public const int DefaultRaycastLayers = ~(1 << 2);

        int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }

        /// <summary>Reads the project's layers and tags (ProjectSettings/TagManager.json).</summary>
        internal static void Load(string file)
        {
            s_Layers.Clear();
            s_Tags.Clear();
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                foreach (JsonProperty p in doc.RootElement.GetProperty("layers").EnumerateObject())
                {
                    s_Layers[p.Name] = p.Value.GetInt32();
                }
                foreach (JsonElement t in doc.RootElement.GetProperty("tags").EnumerateArray())
                {
                    s_Tags.Add(t.GetString());
                }
            }
        }

        public static int NameToLayer(string layerName)
        {
            // Only layers listed in the loaded file are known; Unity's built-in layers exist here
            // only if the file lists them.
            return s_Layers.TryGetValue(layerName, out int layer) ? layer : -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
