/*
 * Plays Unity Ads rewarded video for one placement on top of the BaseVideo state machine. Start
 * initializes the SDK when the platform supports it, then resets the load flags. Update polls the
 * placement until it is ready and reports the load once. ShowVideo plays the ad with
 * HandleShowResult as its callback, which maps the outcome to reward, close or failure.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class ADSVideoUnity : BaseVideo
{
    // 游戏ID
    // unity广告
    string gameId = "YOUR_UNITY_GAME_ID";
    public string placementId = "video";
    // 广告是否加载完成
    bool IsLoadFinish;

    //广告请求间隔
    float tempTime;

    private void Awake()
    {
        AdsType = ADSType.Unity;
    }

    void Start()
    {
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(gameId, false);
            Debug.Log("初始化Unity广告");
        }
        RequestVideo();
    }

    void Update()
    {
        // IsLoadFinish latches, so VideoLoadedFinish fires once per ready state rather than every
        // frame.
        if (!IsLoadFinish && Advertisement.IsReady(placementId))
        {
            Debug.Log("Unity广告准备完成");
            IsLoadFinish = true;
            VideoLoadedFinish();
        }
    }

    public override void RequestVideo()
    {
        base.RequestVideo();
    }

    public override void ShowVideo()
    {
        base.ShowVideo();
        Debug.Log("显示Unity广告");
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show(placementId, options);

    }

    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Debug.Log("视频奖励完成");
            VideoRewarded();
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.Log("跳过或关闭视频奖励");
            VideoClose();
        }
        else if (result == ShowResult.Failed)
        {
            Debug.Log("视频奖励失败");
            VideoLoadFailed();
        }

        // Clearing the latch after any result lets Update report the next ready ad.
        IsLoadFinish = false;
    }



}
