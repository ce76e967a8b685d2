using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityPlayer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the start, as a new run of the app: its own persistent folder, the
/// game's statics as a fresh load of its scripts leaves them, then the loading screen.
/// </summary>
public sealed class Game
{
    static readonly Dictionary<FieldInfo, object> s_Statics = new Dictionary<FieldInfo, object>();
    public readonly Host Host;
    public readonly string Folder;

    public Game(string folder = null, bool toStartScreen = true)
    {
        Folder = folder ?? Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Folder);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Folder);
        Environment.SetEnvironmentVariable("UNITY_RANDOM_SEED", "7");
        ResetStatics();
        Host = Host.Boot();
        LetTheLoaderFinish();
        if (toStartScreen)
        {
            Wait(6);
        }
    }

    /// <summary>Puts the game's static fields back as a new load of its assembly has them.</summary>
    static void ResetStatics()
    {
        if (s_Statics.Count == 0)
        {
            foreach (Type t in typeof(GameCache).Assembly.GetTypes())
            {
                if (t.ContainsGenericParameters) continue;
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsInitOnly) continue;
                    object v = f.GetValue(null);
                    s_Statics[f] = v is IList list ? Activator.CreateInstance(v.GetType(), list) : v;
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> s in s_Statics)
        {
            object v = s.Value is IList list ? Activator.CreateInstance(s.Value.GetType(), list) : s.Value;
            s.Key.SetValue(null, v);
        }
    }

    /// <summary>
    /// Lets the game's own table loader finish before the loading screen's game time runs on: frames
    /// run until the bundled tables are in, then the worker thread that reads the tables placed in the
    /// download folder gets up to a minute of real time, however busy the machine.
    /// </summary>
    void LetTheLoaderFinish()
    {
        string downloads = Path.Combine(Folder, "LocalData", "Config");
        int downloaded = Directory.Exists(downloads) ? Directory.GetFiles(downloads, "*.json").Length : 0;
        GameCache cache = GameCache.GetInstance();
        WaitUntil(() => LoadSystemFile.GetInstance().Index >= cache.maxIdx - downloaded, 1);
        Stopwatch watch = Stopwatch.StartNew();
        while (!cache.IsFinshLoadConfig() && watch.Elapsed.TotalSeconds < 60)
        {
            Thread.Sleep(10);
        }
    }

    public void Wait(float seconds)
    {
        Host.Wait(seconds);
    }

    /// <summary>Runs frames until the condition holds; false if it did not within the time.</summary>
    public bool WaitUntil(Func<bool> condition, float maxSeconds)
    {
        for (float t = 0; t < maxSeconds; t += UnityEngine.Time.deltaTime)
        {
            if (condition())
            {
                return true;
            }
            Host.Wait(0);
        }
        return condition();
    }

    public string Run(string command)
    {
        StringWriter w = new StringWriter();
        Host.Run(command, w);
        return w.ToString();
    }

    public string Screen()
    {
        return Host.Screen();
    }

    public GameCacheInfo Progress
    {
        get { return GameAccountCahche.GetInstance().GameCacheInfo; }
    }

    /// <summary>The save file as the game wrote it.</summary>
    public string SaveFile
    {
        get { return File.ReadAllText(Path.Combine(Folder, GameCache._Archive)); }
    }

    /// <summary>The first group of pattern in the text of src/file (for strings the tests must not spell out).</summary>
    public static string FromSource(string file, string pattern)
    {
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "src", "Assembly-CSharp.csproj")))
        {
            dir = dir.Parent;
        }
        Match m = Regex.Match(File.ReadAllText(Path.Combine(dir.FullName, "src", file)), pattern);
        Assert.True(m.Success, pattern + " is not in src/" + file);
        return m.Groups[1].Value;
    }
}
