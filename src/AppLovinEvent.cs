/*
 * Turns AppLovin event strings into calls on the video and banner singletons by testing substrings
 * in order. The first matching branch wins, and unrecognized events are ignored.
 */
using UnityEngine;

// AppLovin广告事件回调
public class AppLovinEvent : MonoBehaviour
{
    void onAppLovinEventReceived(string eventStr)
    {
        if (eventStr.Contains("LOADEDREWARDED"))
        {
            ADSVideoAppLovin.Instance.VideoLoadedFinish();
        }
        else if (eventStr.Contains("LOADREWARDEDFAILED"))
        {
            ADSVideoAppLovin.Instance.VideoLoadFailed();
        }
        else if (eventStr.Contains("LOADEDBANNER"))
        {
            ADSBannerAppLovin.Instance.BannerLoadedFinish();
        }
        else if (eventStr.Contains("LOADBANNERFAILED"))
        {
            ADSBannerAppLovin.Instance.BannerLoadFailed();
        }
        else if (eventStr.Contains("DISPLAYEDREWARDED"))
        {
            Debug.Log("向用户显示激励视频。");
        }
        else if (eventStr.Contains("DISPLAYEDBANNER"))
        {
            Debug.Log("向用户显示横幅。");
        }
        else if (eventStr.Contains("HIDDENREWARDED"))
        {
            // The reward is granted when the rewarded view is hidden. The approval, rejection and
            // timeout events fall into the ignored branch below, so they do not change this.
            ADSVideoAppLovin.Instance.VideoRewarded();
            Debug.Log("奖励视频已关闭或隐藏在视图之外。这将在着陆屏幕关闭后触发。");
        }
        else if (eventStr.Contains("HIDDENBANNER") || eventStr.Contains("REWARDAPPROVED") || eventStr.Contains("REWARDREJEDED") || eventStr.Contains("REWARDTIMEOUT"))
        {
            // 不做处理
        }
        else if (eventStr.Contains("USERCLOSEDEARLY"))
        {
            Debug.Log("用户在播放结束前关闭了广告");
            // An early close counts as a close, which requests the next video without a reward.
            ADSVideoAppLovin.Instance.VideoClose();
        }
    }
}
