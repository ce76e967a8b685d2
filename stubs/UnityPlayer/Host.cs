// The start: stands in for Unity's player on an Android phone. It sets the phone up, holds the scene
// table, loads the first scene and runs frames, and carries out typed commands (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityPlayer
{
    public sealed class Host
    {
        static readonly string[] GameScene = { "Scene/MainCamera", "Scene/DirectionalLight", "Scene/StartCity", "Scene/Canvas", "Scene/ShowFPS", "Scene/CreateGame" };

        /// <summary>Scene name -> the prefab files it instantiates, in build order.</summary>
        static readonly KeyValuePair<string, string[]>[] Scenes =
        {
            new KeyValuePair<string, string[]>("LoadScene", new[] { "Scene/LoadScene" }),
            new KeyValuePair<string, string[]>("Game1", GameScene),
            new KeyValuePair<string, string[]>("Game2", GameScene),
            new KeyValuePair<string, string[]>("Game3", GameScene),
            new KeyValuePair<string, string[]>("Game4", GameScene),
            new KeyValuePair<string, string[]>("test2", new string[0]),
        };

        public bool HasQuit { get; private set; }

        /// <summary>Sets the phone up from the settings (environment variables) and loads the first scene.</summary>
        public static Host Boot()
        {
            string app = AppContext.BaseDirectory;
            Runtime.Reset();
            Application.s_Platform = RuntimePlatform.Android;
            Application.s_DataPath = Path.Combine(app, "package");
            Application.s_PersistentDataPath = Setting("UNITY_PERSISTENT_DATA_PATH",
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CityGame"));
            UnityEngine.Screen.s_Width = int.Parse(Setting("UNITY_SCREEN_WIDTH", "1080"));
            UnityEngine.Screen.s_Height = int.Parse(Setting("UNITY_SCREEN_HEIGHT", "1920"));
            Time.s_Step = float.Parse(Setting("UNITY_FRAME_STEP", "0.02"), CultureInfo.InvariantCulture);
            string seed = Setting("UNITY_RANDOM_SEED", string.Empty);
            if (seed != string.Empty)
            {
                UnityEngine.Random.InitState(int.Parse(seed));
            }
            Resources.s_Root = Path.Combine(app, "Resources");
            LayerMask.Load(Path.Combine(app, "ProjectSettings", "TagManager.json"));
            Physics.LoadCollisions(Path.Combine(app, "ProjectSettings", "DynamicsManager.json"));
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(app, "ProjectSettings", "ProjectSettings.json"))))
            {
                Application.s_Identifier = doc.RootElement.GetProperty("applicationIdentifier").GetString();
            }
            SceneManager.s_Scenes.Clear();
            SceneManager.s_Scenes.AddRange(Scenes);
            Assembly.Load("Assembly-CSharp");
            SceneManager.Load(Scenes[0].Key);
            return new Host();
        }

        static string Setting(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        /// <summary>Runs frames for the given game time.</summary>
        public void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Time.s_Step));
            for (int i = 0; i < frames && !HasQuit; i++)
            {
                Runtime.Frame();
                if (Runtime.s_QuitRequested)
                {
                    Quit();
                }
            }
        }

        /// <summary>Application.Quit: OnApplicationQuit and OnDestroy go out, then the player stops.</summary>
        public void Quit()
        {
            if (!HasQuit)
            {
                HasQuit = true;
                Runtime.Shutdown();
            }
        }

        /// <summary>Carries out one typed command; what it shows goes to output.</summary>
        public void Run(string line, TextWriter output)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }
            string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words[0])
            {
                case "wait":
                    Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "screen":
                    output.Write(Screen());
                    break;
                case "click":
                    Click(rest, output);
                    Wait(0);
                    break;
                case "type":
                    string[] parts = rest.Split(new[] { ' ' }, 2);
                    GameObject field = FindObject(parts[0]);
                    InputField input = field ? field.GetComponent<InputField>() : null;
                    if (input == null)
                    {
                        output.WriteLine("no input field " + parts[0]);
                        break;
                    }
                    input.text = parts.Length > 1 ? parts[1] : string.Empty;
                    Wait(0);
                    break;
                case "key":
                    Input.s_KeyDown = (KeyCode)Enum.Parse(typeof(KeyCode), rest);
                    Wait(0);
                    break;
                case "drag":
                    string[] d = rest.Split(' ');
                    Drag(float.Parse(d[0], CultureInfo.InvariantCulture), float.Parse(d[1], CultureInfo.InvariantCulture), float.Parse(d[2], CultureInfo.InvariantCulture));
                    break;
                case "pause":
                case "resume":
                    Runtime.SendToAll("OnApplicationPause", words[0] == "pause");
                    Wait(0);
                    break;
                case "quit":
                    Quit();
                    break;
                default:
                    output.WriteLine("unknown command " + words[0]);
                    break;
            }
        }

        /// <summary>A touch at the screen's centre, held moved by (dx, dy) for the given time, then lifted.</summary>
        public void Drag(float dx, float dy, float seconds)
        {
            Vector3 centre = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0);
            Input.s_Touching = true;
            Input.s_Position = centre;
            Wait(0);
            Input.s_Position = centre + new Vector3(dx, dy, 0);
            Wait(seconds);
            Input.s_Touching = false;
            Wait(0);
        }

        void Click(string target, TextWriter output)
        {
            GameObject go = FindObject(target);
            if (!go)
            {
                output.WriteLine("no active object " + target);
                return;
            }
            // A tap in Unity goes through the event system's raycast and reaches only the topmost
            // target; here the object is found by path or name and pressed directly, even if
            // another UI element covers it.
            try
            {
                Button button = go.GetComponent<Button>();
                if (button != null)
                {
                    if (!button.Press())
                    {
                        output.WriteLine("button " + target + " does not respond");
                    }
                    return;
                }
                foreach (IPointerClickHandler handler in go.GetComponents<IPointerClickHandler>())
                {
                    handler.OnPointerClick(new PointerEventData());
                    return;
                }
                output.WriteLine(target + " is not clickable");
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }

        static string Segment(Transform t)
        {
            if (t.parent == null)
            {
                return t.name;
            }
            int same = 0;
            for (int i = 0; i < t.GetSiblingIndex(); i++)
            {
                if (t.parent.GetChild(i).name == t.name) same++;
            }
            return same == 0 ? t.name : t.name + "#" + same;
        }

        static string PathOf(Transform t)
        {
            return t.parent == null ? Segment(t) : PathOf(t.parent) + "/" + Segment(t);
        }

        /// <summary>An active object by its path as the screen prints it, or by name (name#k for the k-th).</summary>
        public static GameObject FindObject(string target)
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in Runtime.Roots())
            {
                Collect(root.transform, all);
            }
            string name = target;
            int nth = 0;
            int hash = target.LastIndexOf('#');
            if (!target.Contains("/") && hash > 0 && int.TryParse(target.Substring(hash + 1), out nth))
            {
                name = target.Substring(0, hash);
            }
            foreach (GameObject go in all)
            {
                if (target.Contains("/") ? PathOf(go.transform) == target : go.name == name && nth-- == 0)
                {
                    return go;
                }
            }
            return null;
        }

        static void Collect(Transform t, List<GameObject> list)
        {
            if (!t.gameObject.activeSelf)
            {
                return;
            }
            list.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++)
            {
                Collect(t.GetChild(i), list);
            }
        }

        /// <summary>The active UI: under each canvas, the objects with a text, input field, button or
        /// click handler, then what IMGUI drew in the last frame.</summary>
        public string Screen()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in Runtime.Roots())
            {
                if (!root.activeSelf || root.GetComponent<Canvas>() == null)
                {
                    continue;
                }
                List<GameObject> objs = new List<GameObject>();
                Collect(root.transform, objs);
                foreach (GameObject go in objs)
                {
                    List<string> parts = new List<string>();
                    Text text = go.GetComponent<Text>();
                    if (text != null && text.enabled) parts.Add("\"" + text.text.Replace("\n", "\\n") + "\"");
                    InputField input = go.GetComponent<InputField>();
                    if (input != null) parts.Add("[input \"" + input.text + "\"]");
                    Button button = go.GetComponent<Button>();
                    if (button != null) parts.Add(button.enabled && button.interactable ? "[button]" : "[button, not clickable]");
                    else if (go.GetComponent<IPointerClickHandler>() != null) parts.Add("[clickable]");
                    if (parts.Count > 0)
                    {
                        sb.Append(PathOf(go.transform)).Append("  ").AppendLine(string.Join(" ", parts));
                    }
                }
            }
            foreach (string drawn in GUI.s_Drawn)
            {
                sb.Append("GUI  ").AppendLine(drawn.Replace("\n", "\\n"));
            }
            return sb.ToString();
        }
    }

    public static class Program
    {
        public static int Main()
        {
            Host host = Host.Boot();
            string line;
            while (!host.HasQuit && (line = Console.ReadLine()) != null)
            {
                host.Run(line, Console.Out);
            }
            host.Quit();
            return 0;
        }
    }
}
