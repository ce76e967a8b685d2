/*
 * Tracks banner load state and retries failed loads. Each failure re-requests at once while
 * AutoRequestNum lasts, and a successful load restores the count. Once the count is used up,
 * Update waits the current map's MapTime seconds between further requests.
 */
using UnityEngine;

public class BaseBanner : MonoBehaviour
{
    public ADSType AdsType = ADSType.None;

    //加载状态
    public bool IsFinish, IsPlaying, FailedLoad;

    // 广告申请的次数
    public int AutoRequestNum = ConstData.AutoADSRequestNum;

    // 申请广告的时间
    public float RequestTime;

    public virtual void RequestBanner()
    {
        // Unlike the video version, IsFinish is left unchanged here.
        IsPlaying = FailedLoad = false;
    }



    public virtual void ShowBanner()
    {
        IsFinish = false;
        IsPlaying = true;
    }

    // 加载完成
    public virtual void BannerLoadedFinish()
    {
        IsFinish = true;
        AutoRequestNum = ConstData.AutoADSRequestNum;
    }
    // 加载失败
    public virtual void BannerLoadFailed()
    {
        FailedLoad = true;
        if (AutoRequestNum > 0)
        {
            AutoRequestNum--;
            RequestBanner();
        }
    }

    public virtual void RemoveBanner()
    {

    }

    public virtual void Update()
    {
        // The count is not restored here, so each timed request that fails again waits another
        // full interval.
        if (AutoRequestNum <= 0 && FailedLoad)
        {
            RequestTime += Time.deltaTime;
            if (RequestTime >= GameCache.GetInstance().MapData[GameAccountCahche.GetInstance().GameCacheInfo.CurMapId].MapTime)
            {
                RequestTime = 0;
                RequestBanner();
            }
        }
    }
}
