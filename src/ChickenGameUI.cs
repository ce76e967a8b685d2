/*
 * Runs the in-match HUD for the Chicken mode. Awake reads the map's battle time and starts a
 * TimeControler whose ticks feed the time label and whose end calls GameOver. Start counts the
 * players, and PeopleDead adjusts that count as players die or revive, restyles the label and ends
 * the match when one remains. Every fifth frame after the game has started, Update refreshes the
 * main player's kill count and the top-three board. GameOver opens the results UI and destroys
 * this HUD.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class ChickenGameUI : MonoBehaviour
{
    public Text Time;
    public Text KillNum;
    public Text No1;
    public Text No2;
    public Text No3;
    public Text NoSelf;
    public Text LeftNum;

    public GameObject NoSelfObj;

    private int TotalTime;
    public TimeControler TC;
    public Transform killShow;

    public static ChickenGameUI Instance;
    /// <summary>
    /// 防止复活多次
    /// </summary>
    public bool IsRevived = false;

    void Awake()
    {
        Instance = this;
        
        TotalTime = GameCache.GetInstance().MapData[GameAccountCahche.GetInstance().GameCacheInfo.CurMapId].BattleTime;
        LeftNum.gameObject.transform.parent.gameObject.SetActive(true);

        // The timer is added to this HUD's own object, so destroying the HUD in GameOver also
        // removes the countdown.
        TC = gameObject.AddComponent<TimeControler>();
        TC.IsShowHour = false;
        TC.StartTiming(TotalTime);
        TC.myTimeHandle = ShowTime;


        TC.myTimeIsOverHandle = GameOver;
        KillNum.text = "0";
    }

    private int leftPeople;
    private void Start()
    {
        // Counts every bot plus the main player once, at Start; later changes come only through
        // PeopleDead.
        leftPeople = PlayerManage.Instance.OtherPlayerList.Count + 1;
        LeftNum.text = leftPeople.ToString();
    }
    /// <summary>
    /// 用于人物死亡计算剩余人数
    /// </summary>
    public void PeopleDead(bool isDead = true)
    {
        // isDead false is the revive path: PlayerManage.BotActivate calls it to put the main
        // player back in the count.
        if (isDead)
        {
            leftPeople--;
        }
        else
        {
            leftPeople++;
        }
        LeftNum.text = leftPeople.ToString();
        // At five or fewer survivors the count turns red, bold and larger; e.g. dropping from 6 to
        // 5 switches the style, and a revive from 5 to 6 restores it.
        if (leftPeople <= 5)
        {
            LeftNum.fontSize = 95;
            LeftNum.fontStyle = FontStyle.Bold;
            LeftNum.color = Color.red;
        }
        else
        {
            LeftNum.fontSize = 80;
            LeftNum.color = Color.white;
            LeftNum.fontStyle = FontStyle.Normal;
        }
        // A count of 1 ends the match through the same GameOver that the timer's end uses.
        if (leftPeople == 1)
        {
            GameOver();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Work is throttled to every fifth frame, because CheckRank builds and sorts a new list
        // each time.
        if (UnityEngine.Time.frameCount % 5 != 0)
        {
            return;
        }
        if (!CreateGame.Instance.IsStartGame)
        {
            return;
        }
        KillNum.text = PlayerManage.GetInstance().MainPlayer.EatPlayerNum.ToString();
        CheckRank();
    }

    private void ShowTime(string strTime)
    {
        Time.text = strTime;
    }


    public void GameOver()
    {
        GameOverChickenUI.CreateGameOverChickenUI();
        Destroy(gameObject);
    }

    private void CheckRank()
    {
        List<BasePlayer> temp = new List<BasePlayer>();
        temp.Add(PlayerManage.GetInstance().MainPlayer);
        for (int i = 0; i < PlayerManage.GetInstance().OtherPlayerList.Count; i++)
        {
            temp.Add(PlayerManage.GetInstance().OtherPlayerList[i]);
        }
        // Active players sort ahead of inactive ones, since BotPlayDead deactivates the dead.
        // Within each group higher _CurExp comes first, so an active player with 10 ranks above an
        // inactive one with 50.
        temp.Sort((x, y) =>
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
                return 1;
            }
        });
        // These rows read temp[0] to temp[2] directly, so the HUD expects at least three players
        // in the match.
        string score1 = (temp[0]._CurExp == 0 ? "0" : temp[0]._CurExp.ToString());
        string score2 = (temp[1]._CurExp == 0 ? "0" : temp[1]._CurExp.ToString());
        string score3 = (temp[2]._CurExp == 0 ? "0" : temp[2]._CurExp.ToString());

        No1.text = "1." + score1 + " pts " + temp[0]._CurName;
        No2.text = "2." + score2 + " pts " + temp[1]._CurName;
        No3.text = "3." + score3 + " pts " + temp[2]._CurName;
        No1.color = temp[0].NameColor;
        No2.color = temp[1].NameColor;
        No3.color = temp[2].NameColor;
        // Finds the main player's place by instance ID. Inside the top three its own row is
        // hidden; otherwise the row shows rank m + 1, e.g. index 5 shows as "6.".
        for (int m = 0; m < temp.Count; m++)
        {
            if (temp[m].gameObject.GetInstanceID() == PlayerManage.GetInstance().MainPlayer.gameObject.GetInstanceID())
            {
                if (m < 3)
                {
                    NoSelfObj.SetActive(false);
                }
                else
                {
                    NoSelfObj.SetActive(true);
                    string score = (PlayerManage.GetInstance().MainPlayer._CurExp == 0 ? "0" : PlayerManage.GetInstance().MainPlayer._CurExp.ToString());
                    NoSelf.text = (m + 1).ToString() + "." + score + " pts " + PlayerManage.GetInstance().MainPlayer._CurName;
                    NoSelf.color = PlayerManage.GetInstance().MainPlayer.NameColor;
                }
                break;
            }
        }
        // The lower rank rows are hidden once fewer people remain than their place; a revive
        // that brings three back shows the third row again.
        if (leftPeople < 3)
        {
            No3.gameObject.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            No3.gameObject.transform.parent.gameObject.SetActive(true);
        }
        if (leftPeople < 2)
        {
            No2.gameObject.transform.parent.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Builds this HUD from the UI_GameChicken prefab under the UI canvas and zeroes both offsets
    /// so it stretches over its parent.
    /// </summary>
    public static GameObject CreateGameChickenUI()
    {
        GameObject temp = Instantiate(Resources.Load("Prefab/UI_GameChicken")) as GameObject;
        temp.transform.SetParent(GameObject.Find(ConstData.UICanvas).transform);
        temp.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        temp.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        temp.transform.localScale = Vector3.one;
        return temp;
    }

    public void KillPeopleTips(string name1, Color color1, string name2, Color color2)
    {
        // Each kill tip is parented under killShow and destroyed after 2.5 seconds; its name1 and
        // name2 children get the two names and colours.
        GameObject killtips = Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/KillTips"), killShow);
        Destroy(killtips, 2.5f);
        killtips.transform.Find("name1").GetComponent<Text>().text = name1;
        killtips.transform.Find("name1").GetComponent<Text>().color = color1;

        killtips.transform.Find("name2").GetComponent<Text>().text = name2;
        killtips.transform.Find("name2").GetComponent<Text>().color = color2;
    }
}
