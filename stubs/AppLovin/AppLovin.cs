// Stand-in for the AppLovin SDK: a rewarded video loads and reports it, a show reports it displayed
// and then hidden (the reward), each event sent a frame or more after its call, by SendMessage
// ("onAppLovinEventReceived") to the object named in SetUnityAdListener.
using UnityEngine;

public static class AppLovin
{
    static string s_Listener;
    static bool s_Loaded;

    public static void SetSdkKey(string key) { }

    public static void InitializeSdk() { }

    public static void SetUnityAdListener(string gameObjectName)
    {
        s_Listener = gameObjectName;
    }

    public static void SetRewardedVideoUsername(string username) { }

    public static void LoadRewardedInterstitial()
    {
        Later(() =>
        {
            s_Loaded = true;
            Send("LOADEDREWARDED");
        });
    }

    public static void ShowRewardedInterstitial()
    {
        if (!s_Loaded)
        {
            Later(() => Send("DISPLAYFAILEDREWARDED"));
            return;
        }
        s_Loaded = false;
        Later(() =>
        {
            Send("DISPLAYEDREWARDED");
            Later(() => Send("HIDDENREWARDED"));
        });
    }

    static void Later(System.Action action)
    {
        Runtime.Post(action);
    }

    static void Send(string eventName)
    {
        GameObject listener = GameObject.Find(s_Listener);
        if (listener)
        {
            listener.SendMessage("onAppLovinEventReceived", eventName);
        }
    }
}
