/*
 * Shows a full-screen overlay with a five-second countdown, in one of three modes: a pre-game
 * start panel, a death notice, or a chicken-mode revive offer. CreateWaitingUI instantiates the
 * prefab and calls Init, then stretches the overlay under the UI canvas. Init picks the visible
 * panel, fills in the killer names, and starts a fill-bar tween and a chain of one-second
 * Countdown steps. At zero, Countdown either starts the game, ends a chicken game, or destroys the
 * overlay. Update polls shared game state every frame to close the overlay early, or to revive the
 * player once a revive video has finished.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class WaitingUI : MonoBehaviour
{
    public enum WaiteType
    {
        Start,
        Dead,
        Chicken
    }

    public static WaitingUI Instance;

    public GameObject StartObj;

    public GameObject DeadObj;

    public GameObject ChickenObj;

    public Text Time;

    public Text KilledTips;

    public Image TimeScale;

    public Text KillerName;

    public Text KillerName2;

    public Button NoBtn;

    public Button YesBtn;

    /// <summary>
    /// Seconds left on the countdown. It starts at 5 and Countdown lowers it by one each step.
    /// </summary>
    private int TotalTime = 5;


    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Runs once per overlay, from CreateWaitingUI, so the button listeners below are added only
    /// once.
    /// </summary>
    private void Init(WaiteType waiteType, BasePlayer aiBasePlayer = null)
    {
        switch (waiteType)
        {
            case WaiteType.Start:
                StartObj.SetActive(true);
                DeadObj.SetActive(false);
                ChickenObj.SetActive(false);
                CreateGame.Instance.SetPos();
                break;
            case WaiteType.Dead:
                StartObj.SetActive(false);
                DeadObj.SetActive(true);
                ChickenObj.SetActive(false);
                KilledTips.text = GameCache.GetInstance().TipsData[12].Desc;
                break;
            case WaiteType.Chicken:
                NoBtn.onClick.AddListener(ChickenGameUI.Instance.GameOver);
                // If ads are on, this only shows the video; Update later sees the finished flag
                // and does the revive. If ads are off, the player is revived and the overlay
                // closes at once.
                YesBtn.onClick.AddListener(delegate
                {
                    if(GameAccountCahche.GetInstance().GameCacheInfo.IsShowADS)
                    {
                        ADSManage.GetInstance().ShowVideo();
                    }else
                    {
                        PlayerManage.Instance.ReviveMainPlayer();
                        Destroy(gameObject);
                    }
                  
                });
                StartObj.SetActive(false);
                DeadObj.SetActive(false);
                ChickenObj.SetActive(true);
                break;
        }
        // Without a killer, both name labels keep the text and colour from the prefab.
        if (aiBasePlayer != null)
        {
            KillerName.color = aiBasePlayer.NameColor;
            KillerName.text =  aiBasePlayer._CurName;
            KillerName2.color = aiBasePlayer.NameColor;
            KillerName2.text = aiBasePlayer._CurName;
        }
        Time.text = TotalTime.ToString();
        TimeScale.fillAmount = 1;
        // Drains the bar from 1 to 0 over 5 seconds, the same time as the five one-second
        // Countdown steps.
        DOTween.To(() => { return TimeScale.fillAmount; }, (x) => { TimeScale.fillAmount = x; }, 0, 5);
        StartCoroutine(Countdown(1));
    }

    void Update()
    {
        // Once the game is no longer started and the start panel is hidden, the overlay removes
        // itself.
        if(!StartObj.activeSelf&&CreateGame.Instance.IsStartGame==false)
        {
            StopCoroutine(Countdown(0));
            Destroy(gameObject);
        }
        // Clears the shared flag before reviving, so one finished video gives exactly one revive.
        // It then requests the next video.
        if (ChickenObj.activeSelf&&GameCache.GetInstance().IsReviveAdsFinished)
        {
            GameCache.GetInstance().IsReviveAdsFinished = false;
            ADSManage.GetInstance().RequestVideo();
            PlayerManage.Instance.ReviveMainPlayer();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Each step waits, ticks the counter down, then either finishes or schedules the next step.
    /// From 5, the fifth step reaches 0.
    /// </summary>
    IEnumerator Countdown(float time)
    {
        yield return new WaitForSeconds(time);
        TotalTime--;
        Time.text = TotalTime.ToString();
        // At zero, the start panel first starts the game. After that, a chicken-mode revive offer
        // ends the game, and every other case destroys the overlay.
        if (TotalTime <= 0)
        {
            if (StartObj.activeSelf)
            {
                CreateGame.Instance.StartGame();
            }
            if(CreateGame.GameMode == ConstData.GameMode.Chicken&&ChickenObj.activeSelf)
            {
                ChickenGameUI.Instance.GameOver();
            }
            else
            {
                Destroy(gameObject);
            }
          
        }
        else
        {
            StartCoroutine(Countdown(1));
        }
        // Moving to last sibling keeps the overlay drawn above any UI added since it was created.
        transform.GetComponent<RectTransform>().SetAsLastSibling();
    }
    public bool IsChicken()
    {
        return ChickenObj.activeSelf;
    }

    /// <summary>
    /// Awake has already run during Instantiate, so Init can start coroutines before the object is
    /// parented.
    /// </summary>
    public static GameObject CreateWaitingUI(WaitingUI.WaiteType waiteType, BasePlayer aiBasePlayer = null)
    {
        
        GameObject obj = Instantiate(Resources.Load("Prefab/UI_Waiting")) as GameObject;
        obj.GetComponent<WaitingUI>().Init(waiteType, aiBasePlayer);
        obj.transform.SetParent(GameObject.Find(ConstData.UICanvas).transform);
        // Zero offsets on both corners stretch the overlay to fill the canvas, since its anchors
        // come from the prefab.
        obj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        obj.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        obj.transform.localScale = Vector3.one;
        return obj;
    }
}
