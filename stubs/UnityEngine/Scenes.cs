// Stand-in for Unity's engine (UnityEngine.dll, UnityEngine.SceneManagement): scene loads at the end
// of the frame from the start's scene table, asynchronous loads that wait for
// allowSceneActivation, and WWW over file:// and jar:file://<package>!/assets/ addresses.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string m_Scene;
        bool m_Allow = true;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }

        public bool allowSceneActivation
        {
            get { return m_Allow; }
            set { m_Allow = value; }
        }
    }

    public sealed class WWW : IDisposable
    {
        readonly string m_Text = string.Empty;

        /// <summary>
        /// Reads only local files, at once in the constructor, so isDone is always true; any other
        /// address, such as http, is tried as a file path and ends in error, whereas Unity's WWW
        /// fetches it over the network.
        /// </summary>
        public WWW(string url)
        {
            string path = url;
            int bang = url.IndexOf("!/", StringComparison.Ordinal);
            if (url.StartsWith("jar:file://", StringComparison.Ordinal) && bang > 0)
            {
                path = Path.Combine(url.Substring(11, bang - 11), url.Substring(bang + 2));
            }
            else if (url.StartsWith("file://", StringComparison.Ordinal))
            {
                path = url.Substring(7);
            }
            if (File.Exists(path))
            {
                m_Text = File.ReadAllText(path);
            }
            else
            {
                error = "Couldn't open file " + path;
            }
        }

        public string text { get { return m_Text; } }
        public string error { get; private set; }
        public bool isDone { get { return true; } }

        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Scene name -> the prefab files (Resources paths) it instantiates, in order; set by the start.</summary>
        internal static readonly List<KeyValuePair<string, string[]>> s_Scenes = new List<KeyValuePair<string, string[]>>();
        static string s_Active = string.Empty;
        static string s_Pending;
        static readonly List<AsyncOperation> s_Async = new List<AsyncOperation>();

        internal static void Reset()
        {
            s_Active = string.Empty;
            s_Pending = null;
            s_Async.Clear();
        }

        static int IndexOf(string name)
        {
            return s_Scenes.FindIndex(s => s.Key == name);
        }

        static bool Check(string name)
        {
            if (name != null && IndexOf(name) >= 0)
            {
                return true;
            }
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = s_Active };
        }

        public static void LoadScene(string sceneName)
        {
            if (Check(sceneName))
            {
                s_Pending = sceneName;
            }
        }

        /// <summary>Progress stops at 0.9 until allowSceneActivation; then the scene loads at the end of a frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { m_Scene = sceneName };
            if (Check(sceneName))
            {
                s_Async.Add(op);
            }
            // For a scene that fails the check, this still returns an operation that never
            // finishes; Unity returns null.
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            // Unloads nothing and reports done at once, whereas Unity unloads the named scene's
            // objects.
            return new AsyncOperation { progress = 1, isDone = true };
        }

        internal static void EndOfFrame()
        {
            if (s_Pending != null)
            {
                string name = s_Pending;
                s_Pending = null;
                s_Async.Clear();
                Load(name);
                return;
            }
            foreach (AsyncOperation op in s_Async.ToArray())
            {
                if (op.progress < 0.9f)
                {
                    op.progress = 0.9f;
                }
                else if (op.allowSceneActivation)
                {
                    s_Async.Clear();
                    Load(op.m_Scene);
                    op.progress = 1;
                    op.isDone = true;
                    return;
                }
            }
        }

        /// <summary>Destroys the objects not kept, instantiates the scene's prefabs, then wakes them
        /// all and sends OnLevelWasLoaded.</summary>
        internal static void Load(string name)
        {
            Runtime.UnloadScene();
            s_Active = name;
            Runtime.s_Suspended = true;
            try
            {
                foreach (string path in s_Scenes[IndexOf(name)].Value)
                {
                    GameObject prefab = Resources.Load<GameObject>(path);
                    if (prefab == null)
                    {
                        Debug.LogError("Scene " + name + ": no prefab " + path);
                        continue;
                    }
                    Cloner.Instantiate(prefab, null, true);
                }
            }
            finally
            {
                Runtime.s_Suspended = false;
            }
            Runtime.ActivatePending();
            Runtime.SendToAll("OnLevelWasLoaded", IndexOf(name));
        }
    }
}
