/*
 * Base state machine for rewarded video providers, covering request, load result, show, close and
 * reward. Failures retry immediately until AutoRequestNum runs out, after which Update retries on
 * a MapTime timer. A close requests the next video, and a reward is routed to whichever UI is
 * waiting for it.
 */
using UnityEngine;

public class BaseVideo : MonoBehaviour
{
    //当前video的类型
    public ADSType AdsType = ADSType.None;

    //加载状态
    public bool IsFinish, IsPlaying, FailedLoad;

    // 广告申请的次数
    public int AutoRequestNum = ConstData.AutoADSRequestNum;

    // 申请广告的时间
    public float RequestTime;

    
    // 申请广告
    public virtual void RequestVideo()
    {
        IsFinish = IsPlaying = FailedLoad = false;
    }

    // 广告请求成功
    public virtual void VideoLoadedFinish()
    {
        IsFinish = true;
        // 初始化广告申请数
        AutoRequestNum = ConstData.AutoADSRequestNum;
    }

    // 广告请求失败
    public virtual void VideoLoadFailed()
    {
        // With AutoRequestNum 3, failures one to three each retry and count down to 0. The fourth
        // failure leaves FailedLoad set and hands over to the timer in Update.
        FailedLoad = true;
        // 重新请求广告
        if (AutoRequestNum > 0)
        {
            AutoRequestNum--;
            RequestVideo();
        }
    }

    // 广告关闭 重新请求广告
    public virtual void VideoClose()
    {
        RequestVideo();
    }
    //显示广告
    public virtual void ShowVideo()
    {
        IsPlaying = true;
    }

    // 广告奖励
    public virtual void VideoRewarded()
    {
        // The shop takes priority over the start screen. The revive and double-reward flags are
        // checked independently, and the double-reward request is consumed once it is granted.
        if (ShopPanel.Instance && ShopPanel.Instance.gameObject.activeInHierarchy)
        {
            ShopPanel.Instance.AdsIsFinish = true;
        }
        else if (StartUI.instance)
        {
            StartUI.instance.WatchVideoGift.AddNum();
        }
        if (WaitingUI.Instance && WaitingUI.Instance.IsChicken())
        {
            GameCache.GetInstance().IsReviveAdsFinished = true;
        }
        if (GameCache.GetInstance().IsGameOverDoubleClickUI)
        {
            GameCache.GetInstance().IsGameOverDoubleClickUI = false;
            GameCache.GetInstance().IsDoubleReward = true;
        }

    }

    public virtual void Update()
    {
        if (AutoRequestNum <= 0 && FailedLoad)
        {
            RequestTime += Time.deltaTime;
            if (RequestTime >= GameCache.GetInstance().MapData[GameAccountCahche.GetInstance().GameCacheInfo.CurMapId].MapTime)
            {
                RequestTime = 0;
                RequestVideo();
            }

            
        }
    }

}
