// Stand-in for the AppsFlyer SDK: its settings and each rich event are recorded, in memory and in
// the log.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("GameTests")]

public static class AppsFlyer
{
    internal static readonly List<string> s_Events = new List<string>();

    static void Record(string entry)
    {
        s_Events.Add(entry);
        Debug.Log("AppsFlyer " + entry);
    }

    public static void setAppsFlyerKey(string key)
    {
        Record("setAppsFlyerKey " + key);
    }

    public static void setIsDebug(bool isDebug)
    {
        Record("setIsDebug " + isDebug);
    }

    public static void setAppID(string appID)
    {
        Record("setAppID " + appID);
    }

    public static void init(string devKey, string callbackObject)
    {
        Record("init " + devKey + " " + callbackObject);
    }

    /// <summary>
    /// The event is only stored and logged here; the AppsFlyer SDK sends it to AppsFlyer's servers.
    /// </summary>
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        List<string> values = new List<string>();
        foreach (KeyValuePair<string, string> v in eventValues)
        {
            values.Add(v.Key + "=" + v.Value);
        }
        Record(eventName + " " + string.Join(",", values));
    }
}
