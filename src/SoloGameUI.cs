/*
 * Runs the HUD for a solo round. Awake finds the child widgets and starts a countdown from the
 * current map's solo time; each tick writes the time text, and when the time runs out GameOver is
 * called. Update polls the main player's eaten count and redraws the percentage bar when it
 * changes. At game over, the best score is saved if it was beaten.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 单机模式游戏界面
/// </summary>
public class SoloGameUI : MonoBehaviour
{
    #region 组件
    private Text time;
    private Text numTxt;
    private Image slider;
    private Text bestScore;
    #endregion

    private int totalFood;
    private int nowFood;

    private TimeControler TC;

    private void Awake()
    {
        time = transform.Find("Left/TimeBg/Text_time").GetComponent<Text>();
        numTxt = transform.Find("Right/Slider/Num").GetComponent<Text>();
        slider = transform.Find("Right/Slider/Slider1").GetComponent<Image>();
        bestScore = transform.Find("Right/BestScore").GetComponent<Text>();
        // The timer is added at runtime, so each HUD instance owns its own countdown.
        TC = gameObject.AddComponent<TimeControler>();
        TC.IsShowHour = false;
        TC.StartTiming(GameCache.GetInstance().MapData[GameAccountCahche.GetInstance().GameCacheInfo.CurMapId].SoloTime);
        TC.myTimeHandle = (string time) =>
        {
            this.time.text = time;
        };
        TC.myTimeIsOverHandle = GameOver;
    }

    public void Init(int total)
    {
        bestScore.text = "Best：" + GameAccountCahche.GetInstance().GameCacheInfo.maxSoloScore.ToString() + "%";
        totalFood = total;
        nowFood = 0;
        UpdateUI();
    }

    private void Update()
    {
        //更新UI
        if (nowFood != PlayerManage.GetInstance().MainPlayer.EatTotale)
        {
            nowFood = PlayerManage.GetInstance().MainPlayer.EatTotale;
            UpdateUI();
        }
    }

    private void UpdateUI()
    {
        numTxt.text = nowFood + "/" + totalFood;
        // Progress is eaten over total, e.g. 30 of 120 gives 0.25 and "25.00%"; the second text
        // assignment replaces the count text.
        slider.fillAmount = (nowFood * 1.0f) / totalFood;
        numTxt.text = (slider.fillAmount * 100).ToString("0.00") + "%";
    }

    private void GameOver()
    {
        GameOverSoloUI.CreateGameOverSoloUI();
        if (slider.fillAmount * 100 > GameAccountCahche.GetInstance().GameCacheInfo.maxSoloScore)
        {
            // The fill is stored rounded to two decimals, e.g. 33.3333 becomes 33.33.
            GameAccountCahche.GetInstance().GameCacheInfo.maxSoloScore = double.Parse((slider.fillAmount * 100).ToString("0.00"));
        }
        Destroy(gameObject);
    }

    public static GameObject CreateSoloGameUI(int total)
    {
        GameObject obj = Instantiate(Resources.Load("Prefab/UI_Game_Solo")) as GameObject;
        obj.transform.SetParent(GameObject.Find(ConstData.UICanvas).transform, false);
        // Awake has already run inside Instantiate, so the timer is running before Init sets the
        // total.
        obj.GetComponent<SoloGameUI>().Init(total);

        return obj;
    }
}
