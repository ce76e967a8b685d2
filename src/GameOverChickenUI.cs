/*
 * End-of-match screen for Chicken mode. CreateGameOverChickenUI instantiates the prefab, calls
 * Init and marks the game as stopped. Init ranks all players and adds the main player's score to
 * the lifetime total. It types out the main player's rank and reward, adds that reward as grading
 * experience, shows win or lose, promotes the grade and saves the account cache. Continue shows a
 * video ad, logs an event and reloads the current map's scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;



public class GameOverChickenUI : MonoBehaviour
{
    public Button ContinueBtn;
    public GameObject Lose;
    public GameObject Win;
    public Text rankTxt;
    public Text rewardTxt;
    public GameObject rewardImg;

    /// <summary>
    /// Holds the main player plus all other players, sorted by Init; each player's rank is its
    /// index plus one.
    /// </summary>
    private List<BasePlayer> tempList;

    private void Init()
    {
        ContinueBtn.onClick.AddListener(OnClickContinue);
        tempList = new List<BasePlayer>();
        tempList.Add(PlayerManage.GetInstance().MainPlayer);
        for (int i = 0; i < PlayerManage.GetInstance().OtherPlayerList.Count; i++)
        {
            tempList.Add(PlayerManage.GetInstance().OtherPlayerList[i]);
        }
        //视为已死亡的机器人排在最后面
        tempList.Sort(new System.Comparison<BasePlayer>((x, y) =>
        {
            if (x.gameObject.activeSelf == y.gameObject.activeSelf)
            {
                return -x._CurExp.CompareTo(y._CurExp);
            }
            else
            {
                if (x.gameObject.activeSelf)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
        }));

        // Adds this match's score to grossPts before any reward, whatever the rank.
        GameAccountCahche.GetInstance().GameCacheInfo.grossPts += PlayerManage.GetInstance().MainPlayer._CurExp;

        for (int i = 0; i < tempList.Count; i++)
        {
            // Only the entry carrying a Player component gets the rank text and reward; all other
            // entries are skipped.
            if (tempList[i].GetComponent<Player>())
            {
                string str = string.Empty;
                // Ranks 1 to 3 get st, nd and rd; every higher rank gets th, e.g. 4th.
                switch (i + 1)
                {
                    case 1:
                        str = (i + 1) + "st";
                        break;
                    case 2:
                        str = (i + 1) + "nd";
                        break;
                    case 3:
                        str = (i + 1) + "rd";
                        break;
                    default:
                        str = (i + 1) + "th";
                        break;

                }
                rankTxt.DOText("Ranking    <color=#FEF102FF><size=60>" + str + "</size></color>", 1f,true, ScrambleMode.None);
                // RankData is indexed directly by rank, so it needs an entry for every rank a
                // Player can reach.
                int reward = GameCache.GetInstance().RankData[i + 1].BattleRank;
                // The reward image appears only after the one-second typing tween finishes.
                rewardTxt.DOText("Reward    <color=#FEF102FF><size=60>" + reward + "</size></color>", 1f, true, ScrambleMode.None).onComplete = ()=> { rewardImg.SetActive(true); };
                GameAccountCahche.GetInstance().GameCacheInfo.CurGradingExp += reward;
            }
        }

        // The first sorted entry decides the win. An inactive main player can only win when every
        // player is inactive.
        if (tempList[0].GetComponent<Player>())
        {
            Win.SetActive(true);
            Lose.SetActive(false);
            GameAccountCahche.GetInstance().GameCacheInfo.winCount++;
            GameAccountCahche.GetInstance().GameCacheInfo.isWin = true;
        }
        else
        {
            Win.SetActive(false);
            Lose.SetActive(true);
            GameAccountCahche.GetInstance().GameCacheInfo.isWin = false;
        }
        // The grade is promoted after the reward is added and before Save, so the saved grade
        // matches the new experience.
        CheckGradingLevel();
        GameAccountCahche.GetInstance().Save();
    }
    public static GameObject CreateGameOverChickenUI()
    {
        GameObject obj = Instantiate(Resources.Load("Prefab/UI_GameEndChicken")) as GameObject;
        obj.transform.SetParent(GameObject.Find(ConstData.UICanvas).transform, false);
        obj.GetComponent<GameOverChickenUI>().Init();
        CreateGame.Instance.IsStartGame = false;
        return obj;
    }
    private void OnClickContinue()
    {
        ADSManage.GetInstance().ShowVideo();
        FirebaseEvent.FirebaseEvent_Click_Continue();
        SoundManage.GetInstance().PlayerSound(ContinueBtn.gameObject, "Click1");
        LoadingUI.LoadScene("Game" + GameAccountCahche.GetInstance().GameCacheInfo.CurMapId.ToString());
        GameCache.GetInstance().IntoGame = false;
    }
    /// <summary>
    /// Raises CurGrading one step at a time while experience exceeds the current grade's ValueMax.
    /// With 350 exp and ValueMax 100, 300 and 500 for grades 1 to 3, a player at grade 1 climbs to
    /// grade 3.
    /// </summary>
    private void CheckGradingLevel()
    {
        if (GameAccountCahche.GetInstance().GameCacheInfo.CurGradingExp > GameCache.GetInstance().GradeData[GameAccountCahche.GetInstance().GameCacheInfo.CurGrading].ValueMax && GameAccountCahche.GetInstance().GameCacheInfo.CurGrading < GameCache.GetInstance().GradeData.Count)
        {
            GameAccountCahche.GetInstance().GameCacheInfo.CurGrading++;
            CheckGradingLevel();
        }
    }
}
