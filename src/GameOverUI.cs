/*
 * End-of-match screen for normal mode. CreateGameOverUI instantiates the prefab, which runs Awake,
 * then calls Init and marks the game as stopped; Start runs later. Init sorts players by score,
 * builds one result row per rank found in RankData and credits the main player's value as grading
 * experience. It also records a win if a Player tops the list, then saves. Continue reloads the
 * current map after an ad. Double reward recomputes the main player's value, multiplies it by the
 * multiplier from Start and adds it again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameOverUI : MonoBehaviour
{
    public Button ContinueBtn;
    public Button DoubleRewardBtn;
    public GameObject NoIconParent;

    /// <summary>
    /// Filled by Init and read again by OnDoubleRewardBtnClick, so Init must run before that click.
    /// </summary>
    private List<BasePlayer> tempList;
    int mul;//双倍几率

    private void Awake()
    {
        
        float ration = (float)Screen.width / (float)Screen.height;
        // Uses exact float equality, so only sizes whose division lands exactly on 0.75, such as
        // 768x1024, shrink and move the Continue button.
        if (ration == 0.75f)
        {
            ContinueBtn.transform.localScale = Vector3.one * 0.8f;
            ContinueBtn.transform.localPosition = new Vector3(0, 166.9f, 0);
        }
        //播放音效
        SoundManage.GetInstance().PlayerSound(gameObject, "End");
        //添加点击事件
        ContinueBtn.onClick.AddListener(OnClickContinue);
        DoubleRewardBtn.onClick.AddListener(OnDoubleRewardBtnClick);
    }
    private void Start()
    {
        List<int> probabilities = new List<int>(GameCache.GetInstance().ContinueAwardsData.Values.Count);
        foreach (ContinueAwardsData item in GameCache.GetInstance().ContinueAwardsData.Values)
        {
            probabilities.Add(item.Probability);
        }
        // Weighted draw: the returned index plus one selects the ContinueAwardsData entry whose
        // multiplier is shown as X followed by mul.
        mul = GameCache.GetInstance().ContinueAwardsData[ConstData.GetRandomIndex(probabilities.ToArray()) + 1].MultipleTimes;
        GameCache.GetInstance().MultipleTimes = mul;
        DoubleRewardBtn.GetComponentInChildren<Text>().text = "<size=30>X</size>" + mul;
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
        FirebaseEvent.FirebaseEvent_Click_Continue();
        // Finds the main player's rank again in tempList as Init sorted it, and recomputes the
        // same value Init credited.
        for (int i = 0; i < tempList.Count; i++)
        {
            if (GameCache.GetInstance().RankData.ContainsKey(i + 1))
            {
                if (tempList[i].gameObject.GetInstanceID() == PlayerManage.GetInstance().MainPlayer.gameObject.GetInstanceID())
                {
                    RankData data = GameCache.GetInstance().RankData[i + 1];
                    float value = data.RankScore * data.RankExpPara + tempList[i].EatPlayerNum * data.RankKillPara + data.RankScore;
                    // The value is truncated before multiplying, so 170.6 with mul 2 gives 340.
                    // This amount is added on top of the credit from Init.
                    GameCache.GetInstance().Reward = (int)value * mul;
                    GameAccountCahche.GetInstance().GameCacheInfo.CurGradingExp += GameCache.GetInstance().Reward;
                    break;
                }
            }
        }
        GameCache.GetInstance().IsGameOverDoubleClickUI = true;
        CheckGradingLevel();
        ADSManage.GetInstance().ShowVideo();
        OnBtnClick();

    }

    public void Init()
    {
        if (ConstData.IsUseSDK)
        {
            FirebaseEvent.GameEnd();
        }
        tempList = new List<BasePlayer>();
        tempList.Add(PlayerManage.GetInstance().MainPlayer);
        for (int i = 0; i < PlayerManage.GetInstance().OtherPlayerList.Count; i++)
        {
            tempList.Add(PlayerManage.GetInstance().OtherPlayerList[i]);
        }
        // Sorts descending by _CurExp. List.Sort is not stable, so players with equal scores may
        // come out in either order.
        tempList.Sort(new System.Comparison<BasePlayer>((x, y) =>
        {
            return -x._CurExp.CompareTo(y._CurExp);
        }));

        GameAccountCahche.GetInstance().GameCacheInfo.grossPts += PlayerManage.GetInstance().MainPlayer._CurExp;
        for (int i = 0; i < tempList.Count; i++)
        {
            // A rank with no RankData entry gets no row, and the main player at that rank gets no
            // grading experience.
            if (GameCache.GetInstance().RankData.ContainsKey(i + 1))
            {
                RankData data = GameCache.GetInstance().RankData[i + 1];
                // For example, RankScore 100, RankExpPara 0.5, 2 kills and RankKillPara 10 give 50
                // + 20 + 100 = 170.
                float value = data.RankScore * data.RankExpPara + tempList[i].EatPlayerNum * data.RankKillPara + data.RankScore;
                bool isMainPlayer = false;
                if (tempList[i].gameObject.GetInstanceID() == PlayerManage.GetInstance().MainPlayer.gameObject.GetInstanceID())
                {
                    isMainPlayer = true;
                    GameAccountCahche.GetInstance().GameCacheInfo.CurGradingExp += (int)value;
                    CheckGradingLevel();
                }
                // Passing false keeps the row's local layout under NoIconParent.
                GameObject obj = NoIconUI.CreateNoIconUI(isMainPlayer, (i + 1), tempList[i]._CurExp, tempList[i]._CurName, value, tempList[i].NameColor);
                obj.transform.SetParent(NoIconParent.transform, false);
            }
        }

        // Reset first so a previous match's win does not carry over when the top entry is not a
        // Player.
        GameAccountCahche.GetInstance().GameCacheInfo.isWin = false;
        if (tempList[0].GetComponent<Player>())
        {
            GameAccountCahche.GetInstance().GameCacheInfo.winCount++;
            GameAccountCahche.GetInstance().GameCacheInfo.isWin = true;
        }
        GameAccountCahche.GetInstance().Save();
    }

    /// <summary>
    /// Same step-by-step promotion as the other end screens: CurGrading rises while experience
    /// exceeds the current grade's ValueMax.
    /// </summary>
    private void CheckGradingLevel()
    {
        if (GameAccountCahche.GetInstance().GameCacheInfo.CurGradingExp > GameCache.GetInstance().GradeData[GameAccountCahche.GetInstance().GameCacheInfo.CurGrading].ValueMax && GameAccountCahche.GetInstance().GameCacheInfo.CurGrading < GameCache.GetInstance().GradeData.Count)
        {
            GameAccountCahche.GetInstance().GameCacheInfo.CurGrading++;
            CheckGradingLevel();
        }
    }

    public static GameObject CreateGameOverUI()
    {
        GameObject obj = Instantiate(Resources.Load("Prefab/UI_GameEnd")) as GameObject;
        obj.transform.SetParent(GameObject.Find(ConstData.UICanvas).transform, false);
        obj.GetComponent<GameOverUI>().Init();
        CreateGame.Instance.IsStartGame = false;
        return obj;
    }
}
