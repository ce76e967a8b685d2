/*
 * End-of-match screen for solo play. Awake shows the share of the map's food the main player ate,
 * lights the stars whose thresholds were reached, adds the reward as grading experience and
 * promotes the grade. Start draws a random multiplier for the double-reward button. Continue
 * reloads the map after an ad. Double reward also adds reward times the multiplier before
 * reloading. CreateGameOverSoloUI instantiates the prefab and marks the game as stopped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameOverSoloUI : MonoBehaviour
{
    public List<Text> StarTextList = new List<Text>();
    public List<GameObject> StartImageList = new List<GameObject>();
    public Button ContinueBtn;
    public Button DoubleRewardBtn;
    public Image PercentBar;
    public Text PercentText;
    public Text RewardText;

    /// <summary>
    /// Set in Awake to the GradesNum of the last reached star entry, or 0 if none was reached. The
    /// double-reward click reuses it.
    /// </summary>
    int reward;
    /// <summary>
    /// Multiplier drawn in Start; it is also stored in GameCache.MultipleTimes.
    /// </summary>
    int mul;

    private void Awake()
    {
        //播放音效
        SoundManage.GetInstance().PlayerSound(gameObject, "End");
        //添加点击事件
        ContinueBtn.onClick.AddListener(OnClickContinue);
        DoubleRewardBtn.onClick.AddListener(OnDoubleRewardBtnClick);
        //设置吃食物信息
        float percentage = (float)PlayerManage.GetInstance().MainPlayer.EatTotale / (float)CreateGame.Instance.FoodTotale;
        PercentBar.fillAmount = percentage;
        PercentText.text = (percentage * 100).ToString("0.00")+"%";
        //设置星星以及星星数量
        int index = 0;
        // Only entries for the current map count, and only as many as StarTextList has slots; they
        // fill the star slots in enumeration order.
        foreach (SoloAwardsData item in GameCache.GetInstance().SoloAwardsData.Values)
        {
            if (item.MapId == GameAccountCahche.GetInstance().GameCacheInfo.CurMapId)
            {
                if (index < StarTextList.Count)
                {
                    // Rate is in ten-thousandths, so Rate 5000 is reached at 50%. Each reached
                    // entry overwrites reward, so the last reached one decides it.
                    if (percentage >= ((float)(item.Rate) / 10000))
                    {
                        reward = item.GradesNum;
                        for (int i = 0; i < StartImageList[index].transform.childCount; i++)
                        {
                            Transform tran = StartImageList[index].transform.GetChild(i);
                            // Children named star and labe get an Image tint; any other child must
                            // hold a Text.
                            if (tran.name == "star")
                            {
                                tran.gameObject.GetComponent<Image>().color = ConstData.HexToColor("E1AD06FF");
                            }
                            else if(tran.name == "labe")
                            {
                                tran.gameObject.GetComponent<Image>().color = ConstData.HexToColor("E1AD06FF");
                            }
                            else
                            {
                                tran.gameObject.GetComponent<Text>().color = ConstData.HexToColor("ECB70AFF");
                            }

                        }
                    }
                    // Every star slot shows its GradesNum, reached or not.
                    StarTextList[index].text = item.GradesNum.ToString();
                    index++;
                }
            }
        }
        //设置奖励
        RewardText.text = reward.ToString();
        //保存
        GameAccountCahche.GetInstance().GameCacheInfo.CurGradingExp += reward;
        CheckGradingLevel();

        // Treats any aspect ratio within 0.01 of 3:4 as 3:4. For example, 768x1024 gives 0.75 and
        // moves the Got element to y 70.
        float ration = Mathf.Abs((float)Screen.width / (float)Screen.height - 0.75f);
        if (ration <= 0.01f)
        {
            transform.Find("Got").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 70);
        }
    }

    private void Start()
    {
        List<int> probabilities = new List<int>(GameCache.GetInstance().ContinueAwardsData.Values.Count);
        foreach (ContinueAwardsData item in GameCache.GetInstance().ContinueAwardsData.Values)
        {
            probabilities.Add(item.Probability);
        }
        // The weighted index from GetRandomIndex, plus one, is the key into ContinueAwardsData.
        mul = GameCache.GetInstance().ContinueAwardsData[ConstData.GetRandomIndex(probabilities.ToArray()) + 1].MultipleTimes;
        GameCache.GetInstance().MultipleTimes = mul;
        DoubleRewardBtn.GetComponentInChildren<Text>().text = "<size=30>X</size>" + mul;
    }

    private void CheckGradingLevel()
    {
        if (GameAccountCahche.GetInstance().GameCacheInfo.CurGradingExp > GameCache.GetInstance().GradeData[GameAccountCahche.GetInstance().GameCacheInfo.CurGrading].ValueMax && GameAccountCahche.GetInstance().GameCacheInfo.CurGrading < GameCache.GetInstance().GradeData.Count)
        {
            GameAccountCahche.GetInstance().GameCacheInfo.CurGrading++;
            CheckGradingLevel();
        }
    }

    private void OnBtnClick()
    {
        SoundManage.GetInstance().PlayerSound(ContinueBtn.gameObject, "Click1");
        LoadingUI.LoadScene("Game" + GameAccountCahche.GetInstance().GameCacheInfo.CurMapId.ToString());
        GameCache.GetInstance().IntoGame = false;
    }
    private void OnClickContinue()
    {
        ADSManage.GetInstance().ShowVideo();
        FirebaseEvent.FirebaseEvent_Click_Continue();
        OnBtnClick();
    }
    private void OnDoubleRewardBtnClick()
    {
        GameCache.GetInstance().IsGameOverDoubleClickUI = true;
        FirebaseEvent.FirebaseEvent_Click_Continue();
        // The multiplied reward is added on top of the base reward already added in Awake; reward
        // 20 with mul 3 gives 20 + 60 = 80.
        GameCache.GetInstance().Reward = reward * mul;
        GameAccountCahche.GetInstance().GameCacheInfo.CurGradingExp += GameCache.GetInstance().Reward;
        CheckGradingLevel();
        ADSManage.GetInstance().ShowVideo();
        OnBtnClick();
    }

    public static GameObject CreateGameOverSoloUI()
    {
        GameObject obj = Instantiate(Resources.Load("Prefab/UI_GameEndSolo")) as GameObject;
        obj.transform.SetParent(GameObject.Find(ConstData.UICanvas).transform, false);
        CreateGame.Instance.IsStartGame = false;
        return obj;
    }
    
}
