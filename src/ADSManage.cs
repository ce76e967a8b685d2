/*
 * Awake fills the video list with an AppLovin component and then a Unity component on the same
 * object, and that order is the show priority: Unity plays only when AppLovin has nothing loaded.
 * GetInstance finds or adds the component on the GameCache object, and Awake also sets the static
 * instance, so the copy that woke last is the one returned. Each video's IsFinish flag decides
 * both which videos RequestVideo reloads and which one a show picks.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rewarded videos over every network: asks each one to load and shows the first that is loaded.
/// </summary>
public class ADSManage : MonoBehaviour
{
    private static ADSManage S_Instance = null;
    private List<BaseVideo> videoList = new List<BaseVideo>();

    public static ADSManage GetInstance()
    {
        if (S_Instance == null)
        {
            S_Instance = GameCache.GetInstance().gameObject.GetComponent<ADSManage>();
            if (S_Instance == null)
            {
                S_Instance = GameCache.GetInstance().gameObject.AddComponent<ADSManage>();
            }
        }
        return S_Instance;
    }

    void Awake()
    {
        S_Instance = this;
        videoList.Add(gameObject.AddComponent<ADSVideoAppLovin>());
        videoList.Add(gameObject.AddComponent<ADSVideoUnity>());
    }

    /// <summary>
    /// 申请还没有加载好的广告
    /// </summary>
    public void RequestVideo()
    {
        foreach (var video in videoList)
        {
            if (!video.IsFinish)
            {
                video.RequestVideo();
            }
        }
    }

    /// <summary>
    /// 免广告后不再显示
    /// </summary>
    public void ShowVideo()
    {
        // When the cached account info says ads are off, the call ends here and nothing is shown
        // or logged.
        if (!GameAccountCahche.GetInstance().GameCacheInfo.IsShowADS)
        {
            return;
        }
        ShowVideoIgnorePay();
    }

    /// <summary>
    /// 不管是否免广告都显示（看广告解锁皮肤）
    /// </summary>
    public void ShowVideoIgnorePay()
    {
        foreach (var video in videoList)
        {
            if (video.IsFinish)
            {
                video.ShowVideo();
                return;
            }
        }
        // With nothing loaded the call only logs; it does not start a load, so RequestVideo has to
        // be called for a later show to succeed.
        D.Log("没有加载好的广告");
    }

    public bool IsAnyVideoLoaded()
    {
        foreach (var video in videoList)
        {
            if (video.IsFinish)
            {
                return true;
            }
        }
        return false;
    }
}
