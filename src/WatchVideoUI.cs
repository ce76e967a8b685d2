/*
 * Runs a button that offers skins unlocked by watching ads. It collects every skin whose unlock
 * type is watching ads, and targets the first one the account neither owns nor has already been
 * gifted. It shows how many more videos that skin still needs. A click plays a sound, logs a
 * Firebase event when the SDK is on, shows a video and hides the button. AddNum counts each
 * watched video both locally and in the account cache. When the count reaches the skin's required
 * number, it grants the skin as a gift, resets the count and moves to the next skin.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class WatchVideoUI : MonoBehaviour
{
    Text numTxt;
    List<SkinData> skinDataList;
    /// <summary>
    /// Position in skinDataList of the skin being worked toward.
    /// </summary>
    int index=0;
    private float timer;
    int nowNum = 0;
    int maxNum;
    void Awake()
    {
        numTxt = transform.Find("VideoBg/Num").GetComponent<Text>();
        skinDataList = new List<SkinData>();
        InitData();
        UpdateNumTxt();
        Debug.Log("index = "+index);
        Debug.Log("nowNum = " + nowNum);
        Debug.Log("maxNum = " + maxNum);
        transform.Find("VideoBg").GetComponent<Button>().onClick.AddListener(() => 
        {
            SoundManage.GetInstance().PlayerSound(gameObject, "Click1", false);
            if(ConstData.IsUseSDK)
            {
                FirebaseEvent.FirebaseEvent_Click_TV();
            }
            ADSManage.GetInstance().ShowVideo();
            gameObject.SetActive(false);
        });
       
    }

    private void UpdateNumTxt()
    {
        // Shows the videos still needed as large red rich text. With maxNum 3 and nowNum 1, it
        // shows 2.
        numTxt.text = "VIDEO  <size=55><color=#FF001AFF>"+(maxNum - nowNum)+ "</color></size>  TIMES";
    }
    private void InitData()
    {
       
        foreach (SkinData data in GameCache.GetInstance().SkinData.Values)
        {
            if (data.UnlockType == (int)ConstData.UnlockType.LookAdvertising)
            {
                skinDataList.Add(data);
                if (!GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Contains(data.id))
                {
                    // Marks that a gift is waiting if any ad skin is not owned. This step only
                    // ever sets the flag to true.
                    GameAccountCahche.GetInstance().GameCacheInfo.isHaveWatchAdsGift = true;
                }
            }
        }
        // If every ad skin is owned or gifted, nothing matches and index stays 0.
        for (int i=0;i< skinDataList.Count;i++)
        {
            if (!GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Contains(skinDataList[i].id)&& !GameAccountCahche.GetInstance().GameCacheInfo.UnLockGiftList.Contains(skinDataList[i].id))
            {
                index = i;
                break;
            }
        }
        GameAccountCahche.GetInstance().GameCacheInfo.watchVideoIndex = index;
        // With no ad skins, nowNum and maxNum stay 0, so the label shows 0.
        if (skinDataList.Count > 0)
        {
            
            nowNum = GameAccountCahche.GetInstance().GameCacheInfo.watchVideoNum;
            maxNum = skinDataList[GameAccountCahche.GetInstance().GameCacheInfo.watchVideoIndex].Num;
        }
    }

    public void AddNum()
    {
        
        nowNum++;
        // The cached counter is also raised, so progress is kept when the button is rebuilt.
        GameAccountCahche.GetInstance().GameCacheInfo.watchVideoNum++;
        ADSManage.GetInstance().RequestVideo();
        Debug.Log("开始重新请求视频");
        Debug.Log("看广告解锁皮肤的数量 =="+skinDataList.Count);
        // With maxNum 3, the third video brings nowNum to 3 and unlocks the skin.
        if(nowNum >= maxNum)
        {
            Debug.Log("nowNum === " + nowNum +"  maxNum === "+maxNum);
            // Index moves forward first, so index - 1 below refers to the skin just completed.
            index++;
            GameAccountCahche.GetInstance().GameCacheInfo.watchVideoIndex++;
            // After the last skin, the button hides and the gift flag clears, but the finished
            // skin is still granted below.
            if (index>= skinDataList.Count)
            {
                gameObject.SetActive(false);
                GameAccountCahche.GetInstance().GameCacheInfo.isHaveWatchAdsGift = false;
            }
            if (!GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Contains(skinDataList[index - 1].id))
            {
                GameAccountCahche.GetInstance().GameCacheInfo.UnLockGiftList.Add(skinDataList[index - 1].id);
                MessageMgr.Instance.CreateMessageTextureUI(GameCache.GetInstance().TipsData[15].Desc, GameCache.GetInstance().TipsData[16].Desc, new int[] { skinDataList[index-1].id }, false, null);
               
            }
            StartUI.instance.CheckNew();
            nowNum = 0;
            GameAccountCahche.GetInstance().GameCacheInfo.watchVideoNum = 0;
            // maxNum changes only while another skin is left to work toward.
            if (index < skinDataList.Count)
            {
                maxNum = skinDataList[index].Num;
            }
        }
        UpdateNumTxt();
        // The button hides after every counted video, unlocked or not.
        gameObject.SetActive(false);
    }
}
