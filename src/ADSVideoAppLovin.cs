/*
 * Starts loading an AppLovin rewarded video as soon as it starts and shows it on request; IsFinish
 * is cleared before the show, so the next RequestVideo loads a fresh one.
 */
using UnityEngine;

public class ADSVideoAppLovin : BaseVideo
{
    public static ADSVideoAppLovin Instance;

    private void Awake()
    {
        Instance = this;
        AdsType = ADSType.AppLovin;
    }

    void Start()
    {
        RequestVideo();
    }

    public override void RequestVideo()
    {
        base.RequestVideo();
        AppLovin.LoadRewardedInterstitial();
    }

    public override void ShowVideo()
    {
        base.ShowVideo();
        Debug.Log("显示AppLovin广告");
        // 播放后需要重新加载
        IsFinish = false;
        AppLovin.ShowRewardedInterstitial();
    }
}
