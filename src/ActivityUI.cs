/*
 * Drives the gift countdown label. Init attaches a fresh TimeControler to a persistent GiftObj and
 * starts it from the cached gift's LastNum. It then wires the cache's tick and finish handlers to
 * that timer. ShowTime writes a formatted string into the CountDown text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActivityUI : MonoBehaviour
{
    public static ActivityUI Instance;
    // 倒计时
    public Text CountDown;
    private TimeControler CountDownTC;

    public void Init()
    {
        Instance = this;
        // 可能来回跳转图鉴界面，会多次执行Init
        GameObject giftObj = GameObject.Find("GiftObj");
        if (giftObj==null)
        {
            giftObj = new GameObject();
            giftObj.name = "GiftObj";
            CountDownTC = giftObj.AddComponent<TimeControler>();
            DontDestroyOnLoad(giftObj);
        }
        else
        {
            // On a repeat Init the old TimeControler is destroyed and a new one added, so the
            // countdown starts again from LastNum with freshly assigned handlers.
            CountDownTC = giftObj.GetComponent<TimeControler>();
            Destroy(CountDownTC);
            CountDownTC = giftObj.AddComponent<TimeControler>();
        }        
        CountDownTC.StartTiming((int)GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfo.LastNum);
        CountDownTC.myTimeIsOverHandle = GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfoOver;
        CountDownTC.myTimeHandle = GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfoTime;
    }

    public void ShowTime(string strTime)
    {
        CountDown.text = strTime;
    }
}
