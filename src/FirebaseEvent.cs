/*
 * Reports user actions and game events to two analytics services. Most public methods forward one
 * action to a pair of private helpers, one logging through FirebaseAnalytics and one through
 * AppsFlyer, so the action reaches both; which goes first varies. The mode-start, continue,
 * skin-change and TV methods are public Firebase-only helpers that callers such as
 * CreateGame.StartGame invoke directly, and skin unlocks go only to Firebase as well. Each
 * AppsFlyer helper builds a new one-entry dictionary keyed by its event name and sends it with
 * trackRichEvent.
 */
using Firebase.Analytics;
using System.Collections.Generic;
using UnityEngine;

public class FirebaseEvent 
{
    //改名
    public static void SetName(string name) 
    {
        // The raw name reaches both services: as the Name parameter in Firebase and as the
        // dictionary value in AppsFlyer.
        AppsFlyer_SetName(name);
        FirebaseEvent_SetName(name);
    }
    //去广告按钮
    public static void ClickAds() 
    {
        // Firebase is called before AppsFlyer here, as in ClickSkin and GameEnd; the other
        // wrappers call AppsFlyer first.
        FirebaseEvent_Click_NoAds();
        AppsFlyer_Click_NoAds();
    }
    //设置界面
    public static void ClickSet() 
    {
        AppsFlyer_Click_Set();
        FirebaseEvent_Click_Set();
    }
    //皮肤界面
    public static void ClickSkin() 
    {
        FirebaseEvent_Click_Skins();
        AppsFlyer_Click_Skin();
    }
    //开始按钮
    public static void ClickStart() 
    {
        // AppsFlyer_StartEvent sends Click_Start, the same event name Firebase receives.
        AppsFlyer_StartEvent();
        FirebaseEvent_Click_Start();
    }
    //地图按钮
    public static void ClickMap() 
    {
        AppsFlyer_Click_Map();
        FirebaseEvent_Click_Map();
    }
    //去广告成功
    public static void NoAdsSuccess() 
    {
        // AppsFlyer records this under the generic name Success with value BuySuccess, while
        // Firebase uses NoAds_Success, so the two services name it differently.
        AppsFlyer_Success();
        FirebaseEvent_NoAds_Success();

    }
    //去广告失败
    public static void NoAdsFail() 
    {
        // Likewise AppsFlyer logs Fail with value BuyFail against Firebase's NoAds_Fail.
        AppsFlyer_Fail();
        FirebaseEvent_NoAds_Fail();
    }
    //开音乐音效
    public static void OpenMusic() 
    {
        // Both services use the name Open_Music; AppsFlyer adds the value Open_Music_Sound.
        AppsFlyer_Open_Music();
        FirebaseEvent_Open_Music();
    }
    //关音乐音效
    public static void CloseMusic() 
    {
        AppsFlyer_Close_Music();
        FirebaseEvent_Close_Music();
    }
    //游戏结束
    public static void GameEnd() 
    {
        FirebaseEvent_GameEnd();
        AppsFlyer_GameEnd();
    }
    //切换地图
    public static void ChangeMap(string mapID) 
    {
        AppsFlyer_ChangeMap(mapID);
        FirebaseEvent_ChangeMap(mapID);
    }
    //观看广告换皮肤
    public static void WatchAdsForSkin() 
    {
        AppsFlyer_WatchAdsForSkin();
        FirebaseEvent_WatchAdsForSkin();
    }
    //换皮肤id：parameter为id
    public static void ChangeSomeSkin(int id) 
    {
        // Only ids 45 to 48 log anything, each to its own Firebase unlock event; any other id is
        // ignored, and nothing goes to AppsFlyer. Case 45 logs its name inline, while cases 46 to
        // 48 go through helpers that check the id again, so each logs only for its own id.
        switch (id)
        {
            case 45:
                FirebaseAnalytics.LogEvent("Unlock_Doraemon");
                break;
            case 46:
                FirebaseEvent_Unlock_Watermelon(id);
                break;
            case 47:
                FirebaseEvent_Unlock_Vemon(id);
                break;
            case 48:
                FirebaseEvent_Unlock_Ironman(id);
                break;
            default:
                break;
        }
    }

        #region private function Firebase


    /// <summary>
    /// Firebase 一系列函数
    /// </summary>
    /// <param name="name"></param>
    private static void FirebaseEvent_SetName(string name)
    {
        // Passes the name unchanged as a single string parameter.
        FirebaseAnalytics.LogEvent("SetName",
                                  "Name", name);
    }
    private static void FirebaseEvent_WatchAdsForSkin()
    {
        FirebaseAnalytics.LogEvent("WatchAdsForSkin");
    }
    private static void FirebaseEvent_ChangeMap(string mapID)
    {
        FirebaseAnalytics.LogEvent("ChangeMap", "MapID", mapID);
    }
    private static void FirebaseEvent_Click_Start()
    {
        FirebaseAnalytics.LogEvent("Click_Start");
    }
    /// <summary>
    /// Public so CreateGame.StartGame can log mode starts; Normal_Start and Chicken_Start below
    /// work the same way and have no AppsFlyer counterpart.
    /// </summary>
    public static void FirebaseEvent_Solo_Start()
    {
        FirebaseAnalytics.LogEvent("Solo_Start");
    }
    public static void FirebaseEvent_Normal_Start()
    {
        FirebaseAnalytics.LogEvent("Normal_Start");
    }
    public static void FirebaseEvent_Chicken_Start()
    {
        FirebaseAnalytics.LogEvent("Chicken_Start");
    }
    /// <summary>
    /// Firebase-only and public, so callers outside this class can use it; Click_TV below is the
    /// same.
    /// </summary>
    public static void FirebaseEvent_Click_Continue()
    {
        FirebaseAnalytics.LogEvent("Click_Continue");
    }
    private static void FirebaseEvent_Click_Skins()
    {
        FirebaseAnalytics.LogEvent("Click_Skins");
    }

    private static void FirebaseEvent_Click_NoAds()
    {
        FirebaseAnalytics.LogEvent("Click_NoAds");
    }
    private static void FirebaseEvent_NoAds_Success()
    {
        FirebaseAnalytics.LogEvent("NoAds_Success");
    }
    private static void FirebaseEvent_NoAds_Fail()
    {
        FirebaseAnalytics.LogEvent("NoAds_Fail");
    }
    /// <summary>
    /// Sends every skin id as an integer SkinId parameter, unlike ChangeSomeSkin, which reacts to
    /// four ids only.
    /// </summary>
    public static void FirebaseEvent_ChangeSkin(int id)
    {
        FirebaseAnalytics.LogEvent("ChangeSkin", "SkinId", id);
    }

    private static void FirebaseEvent_GameEnd()
    {
        FirebaseAnalytics.LogEvent("GameEnd");
    }
    private static void FirebaseEvent_Click_Set()
    {
        FirebaseAnalytics.LogEvent("Click_Set");
    }

    private static void FirebaseEvent_Close_Music()
    {
        FirebaseAnalytics.LogEvent("Close_Music");
    }
    private static void FirebaseEvent_Open_Music()
    {
        FirebaseAnalytics.LogEvent("Open_Music");
    }
    private static void FirebaseEvent_Click_Map()
    {
        FirebaseAnalytics.LogEvent("Click_Map");
    }
    public static void FirebaseEvent_Click_TV()
    {
        FirebaseAnalytics.LogEvent("Click_TV");
    }
    /// <summary>
    /// Logs nothing for any id other than its own, even when called directly.
    /// </summary>
    private static void FirebaseEvent_Unlock_Watermelon(int id)
    {
        if (id == 46)
            FirebaseAnalytics.LogEvent("Unlock_Watermelon");
    }
    private static void FirebaseEvent_Unlock_Vemon(int id)
    {
        if (id == 47)
            FirebaseAnalytics.LogEvent("Unlock_Vemon");
    }
    private static void FirebaseEvent_Unlock_Ironman(int id)
    {
        if (id == 48)
            FirebaseAnalytics.LogEvent("Unlock_Ironman");
    }
    private static void FirebaseEvent_Unlock_Doraemon(int id)
    {
        if (id == 45)
            FirebaseAnalytics.LogEvent("Unlock_Doraemon");
    }

    #endregion

    #region private function Appsflyer
    /// <summary>
    /// Appsflyer 一系列函数
    /// </summary>
    private static void AppsFlyer_GameEnd()
    {
        // A fresh dictionary per call holds one pair whose key repeats the event name and whose
        // value is a fixed label.
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("GameEnd", "GameEnd");
        AppsFlyer.trackRichEvent("GameEnd", eventValue);
    }
    private static void AppsFlyer_WatchAdsForSkin()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("WatchAdsForSkin", "WatchAdsForSkin");
        AppsFlyer.trackRichEvent("WatchAdsForSkin", eventValue);
    }
    private static void AppsFlyer_Click_NoAds()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        // The key and event name are Click_NoAds; AdsBtn labels the button that raised it.
        eventValue.Add("Click_NoAds", "AdsBtn");
        AppsFlyer.trackRichEvent("Click_NoAds", eventValue);
    }
    private static void AppsFlyer_Close_Music()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("Close_Music", "Close_Music_Sound");
        AppsFlyer.trackRichEvent("Close_Music", eventValue);
    }
    private static void AppsFlyer_Fail()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("Fail", "BuyFail");
        AppsFlyer.trackRichEvent("Fail", eventValue);
    }
    private static void AppsFlyer_Open_Music()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("Open_Music", "Open_Music_Sound");
        AppsFlyer.trackRichEvent("Open_Music", eventValue);
    }
    private static void AppsFlyer_Click_Set()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("Click_Set", "SettingBtn");
        AppsFlyer.trackRichEvent("Click_Set", eventValue);
    }
    private static void AppsFlyer_Success()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("Success", "BuySuccess");
        AppsFlyer.trackRichEvent("Success", eventValue);
    }
    private static void AppsFlyer_SetName(string name)
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        // Here the value is the player's name rather than a fixed label.
        eventValue.Add("SetName", name);
        AppsFlyer.trackRichEvent("SetName", eventValue);
    }
    private static void AppsFlyer_ChangeMap(string mapID)
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        // The map id is sent as the value.
        eventValue.Add("ChangeMap", mapID);
        AppsFlyer.trackRichEvent("ChangeMap", eventValue);
    }
    private static void AppsFlyer_StartEvent()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("Click_Start", "StartBtn");
        AppsFlyer.trackRichEvent("Click_Start", eventValue);
    }
    private static void AppsFlyer_Click_Skin()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        // Event name and key both use the plural Click_Skins, matching the Firebase event from
        // ClickSkin.
        eventValue.Add("Click_Skins", "SkinBtn");
        AppsFlyer.trackRichEvent("Click_Skins", eventValue);
    }
    private static void AppsFlyer_Click_Map()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        // Click_Map with label MapBtn mirrors the Firebase Click_Map event.
        eventValue.Add("Click_Map", "MapBtn");
        AppsFlyer.trackRichEvent("Click_Map", eventValue);
    }

    #endregion

}
