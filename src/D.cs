using UnityEngine;

/// <summary>
/// The game's log, through Unity's Debug; EnableLog turns it off.
/// </summary>
public class D
{
    public static bool EnableLog = true;

    public static void Log(object message)
    {
        if (EnableLog)
        {
            Debug.Log(message);
        }
    }

    public static void LogError(object message)
    {
        if (EnableLog)
        {
            Debug.LogError(message);
        }
    }
}
