/*
 * Runs the map-selection screen. Awake lays out the widgets for the screen's aspect ratio, builds
 * one Map entry per configured map and starts a countdown for each timed map that has none yet.
 * The left and right buttons step through the maps with wrap-around, and each step redraws the
 * screen through UpdateUI. Every frame, a timed map that is still locked is checked again and
 * becomes usable once its countdown has ended. Choosing a map saves its id as the current map and
 * loads the matching game scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 地图界面
/// </summary>
public class ShowMapUI : MonoBehaviour
{
    #region 组件
    public Text mapName;
    public Text indexTxt;
    public Text timeUnlock;
    public GameObject image;
    public RectTransform border;
    public RectTransform title;
    public Image unKnow;
    public GameObject mapLock;
    public Button leftBtn;
    public Button rightBtn;
    public Button closeBtn;
    public Button selectBtn;
    public GameObject selectBorder;
    public GameObject selectCheck;
    public GameObject newObj;
    public GameObject lockMask;
    #endregion

    /// <summary>
    /// Keyed by map id; the paging code relies on the keys being exactly 1 to Count.
    /// </summary>
    private Dictionary<int, Map> mapsDic;
    /// <summary>
    /// The id of the map currently in play, which gets the selected border and check mark.
    /// </summary>
    private int selectIndex;
    /// <summary>
    /// The id of the map being shown, kept between 1 and mapsDic.Count.
    /// </summary>
    private int index = 1;
    private void Awake()
    {
        selectIndex = GameAccountCahche.GetInstance().GameCacheInfo.CurMapId;

        #region 设置UI
        // Portrait 3:4 screens (0.75 within 0.01, e.g. 768x1024) get smaller widgets and tighter
        // positions.
        if (Mathf.Abs((float)Screen.width / Screen.height - 3.0f / 4) <= 0.01f)
        {
            image.transform.localScale = new Vector3(0.7f, 0.7f, 1);
            image.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 53);
            unKnow.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            unKnow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 56.5f);
            mapLock.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            mapLock.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 56.5f);
            selectBtn.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            selectBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -183);
            title.localScale = new Vector3(0.4f, 0.4f, 1);
            title.anchoredPosition = new Vector2(0, -60);
            mapName.transform.localScale = new Vector3(0.4f, 0.4f, 1);
            mapName.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -128);
            leftBtn.transform.localScale = new Vector3(-0.8f, 0.8f, 1);
            leftBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(185, 65);
            rightBtn.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            rightBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(-185, 65);
            indexTxt.transform.localScale = new Vector3(0.4f, 0.4f, 0.5f);
            indexTxt.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 65);
        }
        else if(Mathf.Abs((float)Screen.width / Screen.height-5.0f/8)<=0.01f)
        {
            image.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            unKnow.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            mapName.GetComponent<RectTransform>().anchoredPosition = new Vector2(-2.5f, -100);
            selectBtn.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            selectBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(-2.5f, -210);
        }
        #endregion

        mapsDic = new Dictionary<int, Map>();
        foreach (var item in GameCache.GetInstance().MapData)
        {
            mapsDic.Add(item.Key, new Map(item.Key, item.Value.Name, item.Value.MapResource, item.Value.Use, item.Value.UnlockType));
            // The countdown is stored only when the account has no entry for this map. The timer
            // therefore starts the first time this screen is opened and is not reset on later
            // visits.
            if (item.Value.UnlockType == (int)UnlockType.Time && !GameAccountCahche.GetInstance().GameCacheInfo.IsHaveTimeUnlockMap(item.Key))
            {
                GameAccountCahche.GetInstance().GameCacheInfo.TimeUnlockMapList.Add(new GameCacheInfo.TimeUnlockMapInfo()
                {
                    id = item.Key,
                    finishTime = DateTime.Now.AddSeconds(item.Value.UnlockNum)
                });
            }
        }
    }

    private void Start()
    {
        leftBtn.onClick.AddListener(OnLeftBtnClick);
        rightBtn.onClick.AddListener(OnRightBtnClick);
        // Closing only destroys this screen; the current map is left unchanged.
        closeBtn.onClick.AddListener(() =>
        {
            Destroy(gameObject);
            SoundManage.GetInstance().PlayerSound(gameObject, "Click1", false);
        });
        selectBtn.onClick.AddListener(OnSelectBtnClick);

        UpdateUI();
    }

    /// <summary>
    /// 判断是否新地图解锁，并更新UI
    /// </summary>
    private void Update()
    {
        //判断时间解锁的地图是否达到解锁要求
        if (mapsDic[index].unlockType == UnlockType.Time && !mapsDic[index].isCanUse)
        {
            UpdateUIByUnlockType(mapsDic[index]);
        }
    }

    private void OnLeftBtnClick()
    {
        SoundManage.GetInstance().PlayerSound(gameObject, "Click1", false);
        // Stepping left from id 1 wraps to the last map.
        index--;
        if (index <= 0)
        {
            index = mapsDic.Count;
        }
        UpdateUI();
    }

    private void OnRightBtnClick()
    {
        SoundManage.GetInstance().PlayerSound(gameObject, "Click1", false);
        // Stepping right from the last map wraps back to 1.
        index++;
        if (index > mapsDic.Count)
        {
            index = 1;
        }
        UpdateUI();
    }

    /// <summary>
    /// 刷新UI
    /// </summary>
    private void UpdateUI()
    {
        // The map already in play cannot be chosen again, so its select button is disabled.
        if (selectIndex == index)
        {
            selectBorder.SetActive(true);
            selectCheck.SetActive(true);
            // The current map cannot be reselected.
            selectBtn.interactable = false;
        }
        else
        {
            selectBorder.SetActive(false);
            selectCheck.SetActive(false);
            selectBtn.interactable = true;
        }
        // The "new" badge shows for a map that is released but not yet usable, such as a timed map
        // still counting down.
        if (mapsDic[index].isUnlock && !mapsDic[index].isCanUse)
        {
            newObj.SetActive(true);
        }
        else
        {
            newObj.SetActive(false);
        }
        mapName.text = mapsDic[index].name;
        image.transform.Find("map").GetComponent<Image>().sprite = Resources.Load<Sprite>(mapsDic[index].sprite);
        // Two-digit page counter, e.g. map 3 of 12 shows "03 / 12".
        indexTxt.text = string.Format("{0:00} / {1:00}", index, mapsDic.Count);
        //确认UI
        UpdateUIByUnlockType(mapsDic[index]);
        // A map that is not released is drawn as an unknown placeholder with no select button, and
        // the name moves to its alternate position.
        if (!mapsDic[index].isUnlock)
        {
            selectBtn.gameObject.SetActive(false);
            ChangeMapNamePos(false);
            unKnow.gameObject.SetActive(true);
            mapLock.gameObject.SetActive(false);
            lockMask.gameObject.SetActive(false);
        }
        else
        {
            selectBtn.gameObject.SetActive(true);
            ChangeMapNamePos(true);
            unKnow.gameObject.SetActive(false);
            // A released map that is not in the account's usable list shows the lock and mask, and
            // its select button is disabled.
            if (!GameAccountCahche.GetInstance().GameCacheInfo.CanUseMapList.Contains(index))
            {
                selectBtn.interactable = false;
                mapLock.gameObject.SetActive(true);
                lockMask.gameObject.SetActive(true);
            }
            else
            {
                mapLock.gameObject.SetActive(false);
                lockMask.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 更新特定解锁类型的UI
    /// </summary>
    /// <param name="map"></param>
    private void UpdateUIByUnlockType(Map map)
    {
        switch (map.unlockType)
        {
            case UnlockType.DefaultUse:
                map.isCanUse = true;
                timeUnlock.gameObject.SetActive(false);
                break;
            case UnlockType.Time:
                // Remaining time is the stored finish time minus now. For timed maps, this needs
                // the entry created in Awake.
                var spanTime = GameAccountCahche.GetInstance().GameCacheInfo.GetTimeUnlockMapInfo(map.id).finishTime - DateTime.Now;
                if (spanTime.TotalSeconds > 0)
                {
                    selectBtn.gameObject.SetActive(false);
                    timeUnlock.gameObject.SetActive(true);
                    // The first eight characters of the TimeSpan text give hh:mm:ss, e.g.
                    // "01:30:00.1234567" becomes "01:30:00".
                    timeUnlock.text = "Unlock in: " + spanTime.ToString().Substring(0, 8);
                }
                else
                {
                    // Once the time has passed, the map is added to the usable list a single time.
                    // After that, isCanUse stops further updates from Update.
                    if (!map.isCanUse)
                    {
                        map.isCanUse = true;
                        GameAccountCahche.GetInstance().GameCacheInfo.CanUseMapList.Add(map.id);
                        selectBtn.gameObject.SetActive(true);
                        selectBtn.interactable = true;
                        timeUnlock.gameObject.SetActive(false);
                        mapLock.gameObject.SetActive(false);
                        lockMask.gameObject.SetActive(false);
                    }
                }
                break;
            default:
                timeUnlock.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// 检查是否有新地图
    /// </summary>
    /// <returns></returns>
    public bool CheckHaveNewMap()
    {
        for (int i = 1; i <= mapsDic.Count; i++)
        {
            if (mapsDic[i].unlockType == UnlockType.Time && mapsDic[i].isUnlock && !mapsDic[i].isCanUse)
            {
                index = mapsDic[i].id;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 修改地图名字位置
    /// </summary>
    /// <param name="isReset">是否是回到默认位置</param>
    private void ChangeMapNamePos(bool isReset)
    {
        // Uses the same aspect-ratio checks as Awake. isReset true is used for released maps;
        // false moves the name lower for the unknown placeholder.
        if (Mathf.Abs((float)Screen.width / Screen.height - 3.0f / 4) <= 0.01f)
        {
            if (isReset)
            {
                mapName.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -128);
                timeUnlock.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -183);
                newObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(183, 150);
            }
            else
            {
                mapName.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -154);
                newObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(283, 277.6f);
                timeUnlock.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -231.6f);
            }
        }
        else if (Mathf.Abs((float)Screen.width / Screen.height - 5.0f / 8) <= 0.01f)
        {
            if (isReset)
            {
                mapName.GetComponent<RectTransform>().anchoredPosition = new Vector2(-3.7f, -100);
            }
            else
            {
                mapName.GetComponent<RectTransform>().anchoredPosition = new Vector2(-3.7f, -166);
            }
        }
        else
        {
            if (isReset)
            {
                mapName.GetComponent<RectTransform>().anchoredPosition = new Vector2(-3.7f, -146);
            }
            else
            {
                mapName.GetComponent<RectTransform>().anchoredPosition = new Vector2(-3.7f, -210);
            }
        }
    }

    private void OnSelectBtnClick()
    {
        SoundManage.GetInstance().PlayerSound(gameObject, "Click1", false);
        // The analytics event is sent only when the SDK is enabled.
        if (ConstData.IsUseSDK)
        {
            FirebaseEvent.ChangeMap(index.ToString());
        }
        selectIndex = index;
        GameAccountCahche.GetInstance().GameCacheInfo.CurMapId = index;
        // The scene name is "Game" followed by the map id, e.g. map 3 loads "Game3".
        LoadingUI.LoadScene("Game" + GameAccountCahche.GetInstance().GameCacheInfo.CurMapId.ToString());
    }

    /// <summary>
    /// The numbers match the integer unlock type in the map data. Any other value falls to the
    /// default case in UpdateUIByUnlockType.
    /// </summary>
    private enum UnlockType
    {
        DefaultUse = 0,
        Time = 1
    }

    /// <summary>
    /// Per-screen view of one map. isCanUse is a copy taken from the account's usable list and is
    /// updated only by UpdateUIByUnlockType.
    /// </summary>
    private class Map
    {
        public int id;
        public string name;
        public string sprite;
        public bool isUnlock;
        public bool isCanUse;
        public UnlockType unlockType;

        public Map(int id, string name, string sprite, int mark, int unlockType)
        {
            this.id = id;
            this.name = name;
            this.sprite = sprite;
            this.unlockType = (UnlockType)unlockType;
            // A mark of exactly 1 means the map is released; any other value leaves it unknown.
            if (mark == 1)
            {
                isUnlock = true;
            }
            else
            {
                isUnlock = false;
            }
            isCanUse = GameAccountCahche.GetInstance().GameCacheInfo.CanUseMapList.Contains(id);
        }
    }
}
