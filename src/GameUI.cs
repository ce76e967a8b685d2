/*
 * In-match HUD with a countdown, the main player's kill and death counts and a live top-three
 * leaderboard. An extra row appears for the main player when ranked below third. Awake starts a
 * TimeControler from the current map's MapTime, routes its time strings to ShowTime and hooks its
 * time-over handle to GameOver. GameOver opens GameOverUI and removes the HUD. Update refreshes
 * the counters and ranking every fifth frame while the game is running, and CreateGameUI picks the
 * prefab by game mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameUI : MonoBehaviour
{

    public Text Time;
    public Text KillNum;
    public Text DeadNum;
    public Text No1;
    public Text No2;
    public Text No3;
    public Text NoSelf;
    public GameObject NoSelfObj;
    /// <summary>
    /// Match length read from MapData in Awake and handed to the timer.
    /// </summary>
    private int TotalTime;
    public TimeControler TC;
    /// <summary>
    /// Set in Awake, so the most recently created HUD overwrites it.
    /// </summary>
    public static GameUI Instance;


    private void Awake()
    {
        Instance = this;
        TotalTime = GameCache.GetInstance().MapData[GameAccountCahche.GetInstance().GameCacheInfo.CurMapId].MapTime;
        TC = gameObject.AddComponent<TimeControler>();
        TC.IsShowHour = false;
        TC.StartTiming(TotalTime);
        TC.myTimeHandle = ShowTime;
        TC.myTimeIsOverHandle = GameOver;
        KillNum.text = "0";
        DeadNum.text = "0";
    }

    private void Update()
    {

        // Runs the refresh on one frame in five, which limits the repeated sorting and string
        // building.
        if (UnityEngine.Time.frameCount % 5 != 0)
        {
            return;
        }
        // Stops refreshing once IsStartGame is false, which the end screens set when they open.
        if (!CreateGame.Instance.IsStartGame)
        {
            return;
        }
        KillNum.text = PlayerManage.GetInstance().MainPlayer.EatPlayerNum == 0 ? "0" : PlayerManage.GetInstance().MainPlayer.EatPlayerNum.ToString();
        DeadNum.text = PlayerManage.GetInstance().MainPlayer.DeadNum == 0 ? "0" : PlayerManage.GetInstance().MainPlayer.DeadNum.ToString();
        CheckRank();
    }



    private void ShowTime(string strTime)
    {
        Time.text = strTime;
    }


    public void GameOver()
    {
        // Always opens the normal-mode end screen, whichever prefab this HUD came from.
        GameOverUI.CreateGameOverUI();
        Destroy(gameObject);
    }

    private void CheckRank()
    {
        // Rebuilt on each refresh from the main player and all other players, then sorted by
        // _CurExp descending.
        List<BasePlayer> tempList = new List<BasePlayer>();
        tempList.Add(PlayerManage.GetInstance().MainPlayer);
        for (int i = 0; i < PlayerManage.GetInstance().OtherPlayerList.Count; i++)
        {
            tempList.Add(PlayerManage.GetInstance().OtherPlayerList[i]);
        }
        tempList.Sort(new System.Comparison<BasePlayer>((x, y) =>
        {
            return -x._CurExp.CompareTo(y._CurExp);
        }));

        // Indexes 0 to 2 directly, so the roster needs at least three players.
        string score1 = tempList[0]._CurExp == 0 ? "0" : tempList[0]._CurExp.ToString();
        string score2 = tempList[1]._CurExp == 0 ? "0" : tempList[1]._CurExp.ToString();
        string score3 = tempList[2]._CurExp == 0 ? "0" : tempList[2]._CurExp.ToString();
        No1.text = "1." + score1 + " pts " + tempList[0]._CurName;
        No2.text = "2." + score2 + " pts " + tempList[1]._CurName;
        No3.text = "3." + score3 + " pts " + tempList[2]._CurName;

        No1.color = tempList[0].NameColor;
        No2.color = tempList[1].NameColor;
        No3.color = tempList[2].NameColor;

        for (int i = 0; i < tempList.Count; i++)
        {
            if (tempList[i].gameObject.GetInstanceID() == PlayerManage.GetInstance().MainPlayer.gameObject.GetInstanceID())
            {
                // Ranks 1 to 3 already appear in the top rows, so the extra row is hidden. From
                // rank 4 it shows, e.g. 5.40 pts followed by the name.
                if (i < 3)
                {
                    NoSelfObj.SetActive(false);
                }
                else
                {
                    NoSelfObj.SetActive(true);
                    string score = PlayerManage.GetInstance().MainPlayer._CurExp == 0 ? "0" : PlayerManage.GetInstance().MainPlayer._CurExp.ToString();
                    NoSelf.text = (i + 1) + "." + score + " pts " + PlayerManage.GetInstance().MainPlayer._CurName;
                    NoSelf.color = PlayerManage.GetInstance().MainPlayer.NameColor;
                }
                break;
            }
        }

    }

    public static GameObject CreateGameUI()
    {
        GameObject obj = null;
        // Normal uses the UI_Game prefab and Chicken uses UI_Game2.
        switch (CreateGame.GameMode)
        {
            case ConstData.GameMode.Normal:
                obj = Instantiate(Resources.Load("Prefab/UI_Game")) as GameObject;
                break;
            case ConstData.GameMode.Chicken:
                obj = Instantiate(Resources.Load("Prefab/UI_Game2")) as GameObject;
                break;
        }
        obj.transform.SetParent(GameObject.Find(ConstData.UICanvas).transform);
        // Zero offsets stretch the HUD to cover its parent canvas.
        obj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        obj.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        obj.transform.localScale = Vector3.one;
        return obj;
    }

}
