// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass) on a plain phone that
// records what it is asked, with the Google billing plugin's two static calls, and for Unity Ads
// (UnityEngine.Advertisements): a load reports ready, a show reports the video finished.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Every intent started: its action and address.</summary>
        internal static readonly List<string> s_StartedActivities = new List<string>();

        internal readonly string m_ClassName;
        internal readonly object[] m_Args;

        /// <summary>
        /// Only keeps the class name and the arguments; Unity's constructor creates the Java object
        /// through JNI.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            m_Args = args ?? new object[0];
        }

        public void Call(string methodName, params object[] args)
        {
            Call<object>(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            // Only the five class-and-method pairs below are answered, from fixed values; Unity
            // calls the Java method, while here any other call logs a warning and gives
            // default(T).
            switch (m_ClassName + "." + methodName)
            {
                case "android.app.Activity.startActivity":
                    AndroidJavaObject intent = (AndroidJavaObject)args[0];
                    s_StartedActivities.Add(intent.m_Args[0] + " " + intent.m_Args[1]);
                    Debug.Log("startActivity " + intent.m_Args[0] + " " + intent.m_Args[1]);
                    return default(T);
                case "android.app.Activity.getPackageManager":
                    return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
                case "android.content.pm.PackageManager.getInstalledPackages":
                    return (T)(object)new AndroidJavaObject("java.util.List");
                // The list from getInstalledPackages is built with no arguments, so its size is 0
                // and the phone seems to have no packages installed.
                case "java.util.List.size":
                    return (T)(object)m_Args.Length;
                case "java.util.List.get":
                    return (T)m_Args[(int)args[0]];
            }
            Debug.LogWarning("AndroidJavaObject: " + m_ClassName + "." + methodName + " is not on this phone");
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "Unity_Call_Java_Init":
                    GooglePlayBilling.Init((string)args[0]);
                    return;
                case "Unity_Call_Java_Pay":
                    GooglePlayBilling.Pay((string)args[0]);
                    return;
            }
            CallStatic<object>(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (m_ClassName == "android.net.Uri" && methodName == "parse")
            {
                return (T)(object)new AndroidJavaObject("android.net.Uri", ((AndroidJavaObject)args[0]).m_Args[0]);
            }
            Debug.LogWarning("AndroidJavaClass: " + m_ClassName + "." + methodName + " is not on this phone");
            return default(T);
        }

        public T Get<T>(string fieldName)
        {
            // Gives default(T) for every field; Unity reads the Java field.
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            switch (m_ClassName + "." + fieldName)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity":
                    return (T)(object)new AndroidJavaObject("android.app.Activity");
                case "android.content.Intent.ACTION_VIEW":
                    return (T)(object)new AndroidJavaObject("java.lang.String", "android.intent.action.VIEW");
            }
            Debug.LogWarning("AndroidJavaClass: " + m_ClassName + "." + fieldName + " is not on this phone");
            return default(T);
        }

        public override string ToString()
        {
            return m_Args.Length > 0 ? Convert.ToString(m_Args[0]) : m_ClassName;
        }

        /// <summary>
        /// Does nothing here; Unity's Dispose releases the Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>The Google billing plugin: Init keeps the object and method that answer; Pay answers
    /// them a frame later with CODE 1 (not paid) unless a test has set s_Paid.</summary>
    internal static class GooglePlayBilling
    {
        internal static bool s_Paid;
        static string s_Object, s_Method;

        internal static void Init(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                s_Object = doc.RootElement.GetProperty("UNITY_OBJECT_NAME").GetString();
                s_Method = doc.RootElement.GetProperty("UNITY_CALL_BACK_NAME").GetString();
            }
        }

        internal static void Pay(string json)
        {
            string product;
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                product = doc.RootElement.GetProperty("PRODUCT_ID").GetString();
            }
            string answer = "{\"CODE\":" + (s_Paid ? 0 : 1) + ",\"PRODUCT_ID\":\"" + product + "\"}";
            Runtime.Post(() =>
            {
                GameObject target = GameObject.Find(s_Object);
                if (target)
                {
                    target.SendMessage(s_Method, answer);
                }
            });
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool s_Initialized;
        static int s_ReadyFrame;

        public static bool isSupported
        {
            get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }
        }

        public static void Initialize(string gameId, bool testMode)
        {
            s_Initialized = true;
            s_ReadyFrame = Time.frameCount + 1;
        }

        /// <summary>Ready a frame after Initialize, and a frame after each video has been shown.</summary>
        public static bool IsReady(string placementId)
        {
            // The placement id is ignored here; Unity Ads tracks readiness per placement.
            return s_Initialized && Time.frameCount >= s_ReadyFrame;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            bool ready = IsReady(placementId);
            s_ReadyFrame = Time.frameCount + 2;
            // No video plays: the callback, run through Runtime.Post, gets Finished when ready and
            // Failed otherwise, never Skipped.
            Runtime.Post(() => options?.resultCallback?.Invoke(ready ? ShowResult.Finished : ShowResult.Failed));
        }
    }
}
