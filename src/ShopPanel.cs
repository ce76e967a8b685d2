/*
 * Runs the shop screen, where the player picks a character skin or a tail effect and previews it
 * on a 3D role model or a tail image. Awake caches the UI references, seeds the ad-unlock progress
 * entries and builds the preview model. Show or a tab click then goes through OnSkinBtnClick or
 * OnTailBtnClick. These find newly earned items with GetNewUnlock, grant them and rebuild the five
 * section grids in OnButtonClick, and then restore the current choice. Choices are written
 * straight into the shared GameAccountCahche account data and re-init the main player. An
 * ad-finished flag set from outside is read in Update and counts down the selected item's
 * remaining ad views.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened panel.
    /// </summary>
    public static ShopPanel Instance;
    /// <summary>
    /// Height of one row in the three-column section grids; CreateItemPrefab multiplies the row
    /// count by it to size each section's content rect.
    /// </summary>
    private float itemHeight = 225;
    private Button closeBtn;
    private Button skinBtn;
    private Button tailBtn;
    private Button randomBtn;

    private Transform contentParent;
    /// <summary>
    /// Section whose first child is the random button, so its skin items start at child index 1.
    /// </summary>
    private Transform randomParent;
    private Transform gradeParent;
    private Transform AdsParent;
    private Transform giftParent;
    private Transform achieveParent;

    private GameObject roleImg;
    private GameObject roleObj;
    private Image showTail;
    private Text killCount;
    private Text ptsCount;
    private Text winCount;
    private Text unlockDesc;

    /// <summary>
    /// Highlighted item; it stays null until the first OnShopItemClick, and
    /// ReduceSelectedWatchAdsNum dereferences it directly.
    /// </summary>
    private ShopItem selectedItem;

    /// <summary>
    /// Items whose unlock condition is met but which are not recorded as owned yet. Each
    /// GetNewUnlock call rebuilds it, and OnButtonClick grants its items.
    /// </summary>
    private List<SkinData> newUnlockEffect;
    /// <summary>
    /// Cleared at the start of every OnButtonClick.
    /// </summary>
    private List<RectTransform> timerUnlockEffect;
    /// <summary>
    /// Which tab is showing. Each tab handler returns early while its own flag is set, so
    /// ReduceSelectedWatchAdsNum clears both flags to force a rebuild.
    /// </summary>
    private bool isSkinShow;
    private bool isTailShow;
    /// <summary>
    /// Local copies of the account's random-selection flags; every place that changes one also
    /// writes the matching GameCacheInfo field.
    /// </summary>
    private bool isRandomSkin;
    private bool isRandomTail;
    /// <summary>
    /// Model ID of the preview character now built under RoleObj/Skin, compared with a skin's Model
    /// to decide whether the preview must be rebuilt.
    /// </summary>
    private int curModelID;

    /// <summary>
    /// Update polls this once per frame and resets it, so each set counts down exactly one ad view.
    /// </summary>
    public bool AdsIsFinish = false;

    private void Awake()
    {
        Instance = this;
        newUnlockEffect = new List<SkinData>();
        timerUnlockEffect = new List<RectTransform>();
        // These paths must match the panel hierarchy; if a child is renamed, Find returns null and
        // the GetComponent call throws.
        closeBtn = transform.Find("BackMask/CloseButton").GetComponent<Button>();
        skinBtn = transform.Find("BackMask/SkinButton").GetComponent<Button>();
        tailBtn = transform.Find("BackMask/TailButton").GetComponent<Button>();

        // The section transforms below are looked up under this content node, so their names must
        // match its children.
        contentParent = transform.Find("BackMask/Scroll View/Viewprot/Content");
        gradeParent = contentParent.Find("Grade");
        randomParent = contentParent.Find("Random");
        randomBtn = randomParent.Find("randomBtn").GetComponent<Button>();
        AdsParent = contentParent.Find("Ads");
        giftParent = contentParent.Find("Gift");
        achieveParent = contentParent.Find("Achieve");

        roleImg = transform.Find("BackMask/RoleImage").gameObject;
        roleObj = transform.Find("BackMask/RoleObj").gameObject;
        showTail = transform.Find("BackMask/Tail").GetComponent<Image>();
        killCount = transform.Find("BackMask/Achievement/Kill/num").GetComponent<Text>();
        ptsCount = transform.Find("BackMask/Achievement/Pts/num").GetComponent<Text>();
        winCount = transform.Find("BackMask/Achievement/Win/num").GetComponent<Text>();
        unlockDesc = transform.Find("BackMask/UnlockDesc/desc").GetComponent<Text>();

        // Read once here; after this the panel keeps these fields and the cache in step itself.
        isRandomSkin = GameAccountCahche.GetInstance().GameCacheInfo.isRandomSkin;
        isRandomTail = GameAccountCahche.GetInstance().GameCacheInfo.isRandomTail;

        // Seeds ad-unlock progress. Each ad-unlock item that has no entry yet and is not owned as
        // a skin or tail gets one, with a counter starting at the item's Num. For example, Num 3
        // starts at 3 and drops by one per finished ad. Existing entries are left alone, so
        // reopening the shop keeps the progress.
        foreach (KeyValuePair<int, SkinData> item in GameCache.GetInstance().SkinData)
        {
            if(item.Value.UnlockType == (int)ConstData.UnlockType.LookAdvertising)
            {
                if(!GameAccountCahche.GetInstance().GameCacheInfo.IsHaveTimeUnlockEffect(item.Key) && !GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Contains(item.Key) && !GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Contains(item.Key))
                {
                    GameAccountCahche.GetInstance().GameCacheInfo.TimeUnlockEffectList.Add(new GameCacheInfo.TimeUnlockEffect { id = item.Key, needWatchAdsCount = item.Value.Num });
                }
            }
        }

        // Builds the preview for the account's current model before Start or Show run.
        CreteRole(GameAccountCahche.GetInstance().GameCacheInfo.CurModelID);
    }

    /// <summary>
    /// Instantiates the model's Resources prefab under RoleObj/Skin as "Character" at local origin
    /// with unit scale. It removes the Rigidbody, the CapsuleCollider and the ConstData.EatArea
    /// child. Any earlier Character must be destroyed by the caller first.
    /// </summary>
    void CreteRole(int modelID)
    {
        curModelID = modelID;
        ModelData model = GameCache.GetInstance().ModelData[modelID];
        var skin = Instantiate(Resources.Load(model.Resouce)) as GameObject;
        skin.name = "Character";
        skin.transform.SetParent(roleObj.transform.Find("Skin"));
        skin.transform.localPosition = Vector3.zero;
        skin.transform.localRotation = Quaternion.Euler(Vector3.zero);
        skin.transform.localScale = Vector3.one;
        // Destroy is deferred to the end of the frame, so these components still exist for the
        // rest of this call.
        Destroy(skin.GetComponent<Rigidbody>());
        Destroy(skin.GetComponent<CapsuleCollider>());
        Destroy(skin.transform.Find(ConstData.EatArea).gameObject);
        var hair = skin.transform.Find(ConstData.ModelSkin).gameObject;   
        // Only this mesh object moves to the UI layer; its siblings and children keep the prefab's
        // layers.
        hair.layer = LayerMask.NameToLayer("UI");
    }

    private void Start()
    {
        // Closing returns to the start UI with the current random-skin flag, resets the other
        // players' skins, and then destroys the panel.
        closeBtn.onClick.AddListener(delegate ()
        {
            SoundManage.GetInstance().PlayerSound(gameObject, "Click1");
            StartUI.Instance().ShowStartUI(isRandomSkin);
            PlayerManage.Instance.ResetOtherPlayerSkin();

            Destroy(gameObject);
        });


        // Tab clicks play the click sound; Show calls the same handlers with sound off.
        skinBtn.onClick.AddListener(() =>
        {
            OnSkinBtnClick(true);
        });

        tailBtn.onClick.AddListener(() =>
        {
            OnTailBtnClick(true);
        });

        randomBtn.onClick.AddListener(OnRandomBtnClick);
        // Achievement counters are filled once here and are not refreshed while the panel is open.
        killCount.text = GameAccountCahche.GetInstance().GameCacheInfo.killPlayerCount.ToString();
        ptsCount.text = GameAccountCahche.GetInstance().GameCacheInfo.grossPts.ToString();
        winCount.text = GameAccountCahche.GetInstance().GameCacheInfo.winCount.ToString();

        //兼容
        for (int i = 0; i < GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Count; i++)
        {
            // Moves tail IDs stored in SkinList over to TailEffectList. i steps back after
            // RemoveAt so the element shifted into slot i is still checked. For example, with
            // SkinList [5,7,9] and 7 a tail, i=1 removes 7 and i returns to 1, where 9 is checked
            // next.
            if(GameCache.GetInstance().SkinData[GameAccountCahche.GetInstance().GameCacheInfo.SkinList[i]].Type == (int)ConstData.SkinType.Tail)
            {
                GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Add(GameAccountCahche.GetInstance().GameCacheInfo.SkinList[i]);
                GameAccountCahche.GetInstance().GameCacheInfo.SkinList.RemoveAt(i);
                i--;
            }
        }
    }

    private void Update()
    {
        // Resetting the flag after the call means one set gives exactly one decrement.
        if (AdsIsFinish)
        {
            ReduceSelectedWatchAdsNum();
            AdsIsFinish = false;
        }
    }

    /// <summary>
    /// Opens on the tail tab when GetNewUnlock finds tail items to grant, otherwise on the skin
    /// tab. Passing false only probes, so gift entries are not removed; the chosen handler runs
    /// GetNewUnlock again before granting.
    /// </summary>
    public void Show()
    {
        if (GetNewUnlock(ConstData.SkinType.Tail, false))
        {
            OnTailBtnClick(false);
        }
        else
        {
            OnSkinBtnClick(false);
        }
    }

    /// <summary>
    /// Switches to the skin tab. GetNewUnlock has to run before OnButtonClick, because
    /// OnButtonClick grants whatever newUnlockEffect holds at that moment. SetDefaultEffect then
    /// puts the current skin's material on the preview.
    /// </summary>
    void OnSkinBtnClick(bool isPlaySound)
    {
        if (isSkinShow)
            return;

        isSkinShow = true;
        isTailShow = false;
        // In random mode the placeholder replaces the character before the grid is rebuilt.
        if (isRandomSkin)
        {
            SetRandomSkin();
        }
        // The active tab is tinted white and the other one grey.
        skinBtn.GetComponent<Image>().color = ConstData.HexToColor("FFFFFFFF");
        tailBtn.GetComponent<Image>().color = ConstData.HexToColor("545454FF");

        roleImg.SetActive(true);
        roleObj.SetActive(true);
        showTail.gameObject.SetActive(false);
        GetNewUnlock(ConstData.SkinType.ModelSkin, true);
        OnButtonClick(ConstData.SkinType.ModelSkin, isPlaySound);
        SetDefaultEffect(ConstData.SkinType.ModelSkin);
    }

    /// <summary>
    /// Mirror of OnSkinBtnClick for tails. It hides the 3D preview and shows the tail image
    /// instead.
    /// </summary>
    void OnTailBtnClick(bool isPlaySound)
    {
        if (isTailShow)
            return;

        isSkinShow = false;
        isTailShow = true;
        if (isRandomTail)
        {
            SetRandomTail();
        }
        skinBtn.GetComponent<Image>().color = ConstData.HexToColor("545454FF");
        tailBtn.GetComponent<Image>().color = ConstData.HexToColor("FFFFFFFF");

        roleImg.SetActive(false);
        roleObj.SetActive(false);
        showTail.gameObject.SetActive(true);
        GetNewUnlock(ConstData.SkinType.Tail, true);
        OnButtonClick(ConstData.SkinType.Tail, isPlaySound);
        SetDefaultEffect(ConstData.SkinType.Tail);
    }

    /// <summary>
    /// Rebuilds all sections for one skin type. It grants pending unlocks, sizes each section's
    /// child pool from the per-unlock-type counts, fills the children in Rank order and
    /// auto-selects the current item.
    /// </summary>
    void OnButtonClick(ConstData.SkinType type, bool isPlaySound)
    {
        if (isPlaySound)
        {
            SoundManage.GetInstance().PlayerSound(gameObject, "Click1");
        }
        timerUnlockEffect.Clear();
        if (newUnlockEffect.Count > 0)
        {
            // Each pending unlock is added to the owned list for this type and logged. The items
            // stay in newUnlockEffect so the Init calls below can flag them as new. Mouth adds
            // nothing.
            foreach (var item in newUnlockEffect)
            {
                switch (type)
                {
                    case ConstData.SkinType.ModelSkin:
                        GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Add(item.id);
                        break;
                    case ConstData.SkinType.Tail:
                        GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Add(item.id);
                        break;
                    case ConstData.SkinType.Mouth:
                        break;
                }
                FirebaseEvent.ChangeSomeSkin(item.id);
            }
        }
        // Counts of this type's items per unlock type.
        var skinEffectInfo = GetEffectNum(type);

        int randomEffectNum = 0;//随机效果显示
        int gradEffectNum = 0; //评分解锁皮肤数
        int AdsEffectNum = 0; //广告解锁皮肤书
        int giftEffectNum = 0;//礼包解锁
        int achieveEffectNum = 0; //成就解锁

        // skinEffectInfo is indexed by UnlockType - 1, which assumes UnlockType values start at 1.
        // The gift slots count Timer plus NoAds, the items the loop below fills the gift section from.
        randomEffectNum = CreateItemPrefab(type, randomParent, skinEffectInfo[(int)ConstData.UnlockType.DefaultUse - 1]);
        gradEffectNum = CreateItemPrefab(type, gradeParent, skinEffectInfo[(int)ConstData.UnlockType.Grad - 1]);
        AdsEffectNum = CreateItemPrefab(type, AdsParent, skinEffectInfo[(int)ConstData.UnlockType.LookAdvertising - 1]);
        giftEffectNum = CreateItemPrefab(type, giftParent, skinEffectInfo[(int)ConstData.UnlockType.NoAds - 1] + skinEffectInfo[(int)ConstData.UnlockType.Timer - 1]);
        achieveEffectNum = CreateItemPrefab(type, achieveParent, skinEffectInfo[(int)ConstData.UnlockType.KillCount - 1] + skinEffectInfo[(int)ConstData.UnlockType.GrossPts - 1] + skinEffectInfo[(int)ConstData.UnlockType.WinCount - 1]);

        // Each loop's lambda captures its index variable. It still points at the right child
        // because SetDefauseSelectItem invokes the lambda before the index is incremented.
        int gradeIndex = 0;
        int adsIndex = 0;
        int achieveIndex = 0;
        int giftIndex = 0;
        int randomIndex = 0;
        // CreateItemPrefab's results, which include hidden children, are used only as initial list
        // capacities.
        List<SkinData> defaultSkin = new List<SkinData>(randomEffectNum);
        List<SkinData> gradSkin = new List<SkinData>(gradEffectNum);
        List<SkinData> adsSkin = new List<SkinData>(AdsEffectNum);
        List<SkinData> giftSkin = new List<SkinData>(giftEffectNum);
        List<SkinData> achieveSkin = new List<SkinData>(achieveEffectNum);

        // Buckets this type's items by unlock type. Gold, Buy and Achievement items get no
        // section. DefaultUse items keep their dictionary enumeration order, since only the other
        // four lists are sorted below.
        foreach (var item in GameCache.GetInstance().SkinData.Values)
        {
            if (item.Type == (int)type)
            {
                switch ((ConstData.UnlockType)item.UnlockType)
                {
                    case ConstData.UnlockType.Gold:
                        //金币解锁的不用管
                        break;
                    case ConstData.UnlockType.DefaultUse:
                        defaultSkin.Add(item);
                        break;
                    case ConstData.UnlockType.Grad:
                        gradSkin.Add(item);
                        break;
                    case ConstData.UnlockType.Timer:
                    case ConstData.UnlockType.NoAds:
                        giftSkin.Add(item);
                        break;
                    case ConstData.UnlockType.Buy:
                        break;
                    case ConstData.UnlockType.Achievement:
                        break;
                    case ConstData.UnlockType.LookAdvertising:
                        adsSkin.Add(item);
                        break;
                    case ConstData.UnlockType.KillCount:
                    case ConstData.UnlockType.GrossPts:
                    case ConstData.UnlockType.WinCount:
                        achieveSkin.Add(item);
                        break;
                }
            }
        }

        // Ascending by Rank, so the lowest Rank fills child 0.
        gradSkin.Sort(SkinSort);
        adsSkin.Sort(SkinSort);
        achieveSkin.Sort(SkinSort);
        giftSkin.Sort(SkinSort);
        foreach (var item in defaultSkin)
        {
            // The +1 skips the random button at child 0. Init gets the icon, the tint, whether the
            // item is newly unlocked, whether it is owned (SkinList for skins, TailEffectList
            // otherwise), its Num requirement, the data, this panel and the description.
            randomParent.GetChild(randomIndex + 1).GetComponent<ShopItem>().Init(
                Resources.Load<Sprite>(item.ImageResource),
                ConstData.HexToColor(item.EffectColor),
                newUnlockEffect.Contains(item),
                (type == ConstData.SkinType.ModelSkin ? GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Contains(item.id)
                : GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Contains(item.id)), item.Num, item, this, item.Desc);
            // Selects this item when it is the account's current one, unless random mode is on for
            // this type.
            SetDefauseSelectItem(() =>
            {
                OnShopItemClick(randomParent.GetChild(randomIndex + 1).GetComponent<ShopItem>(), item.SkinTips);
            }, type, item);
            randomIndex++;
        }
        foreach (var item in gradSkin)
        {
            // These sections start at child 0; CreateItemPrefab must have made at least as many
            // children as the list holds, or GetChild throws.
            gradeParent.GetChild(gradeIndex).GetComponent<ShopItem>().Init(
                Resources.Load<Sprite>(item.ImageResource),
                ConstData.HexToColor(item.EffectColor),
                newUnlockEffect.Contains(item),
                (type == ConstData.SkinType.ModelSkin ? GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Contains(item.id)
                : GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Contains(item.id)), item.Num, item, this, item.Desc);
            SetDefauseSelectItem(() =>
            {
                OnShopItemClick(gradeParent.GetChild(gradeIndex).GetComponent<ShopItem>(), item.SkinTips);
            }, type, item);
            gradeIndex++;
        }
        foreach (var item in adsSkin)
        {
            AdsParent.GetChild(adsIndex).GetComponent<ShopItem>().Init(
                Resources.Load<Sprite>(item.ImageResource),
                ConstData.HexToColor(item.EffectColor),
                newUnlockEffect.Contains(item),
                (type == ConstData.SkinType.ModelSkin ? GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Contains(item.id)
                : GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Contains(item.id)), item.Num, item, this, item.Desc);
            SetDefauseSelectItem(() =>
            {
                OnShopItemClick(AdsParent.GetChild(adsIndex).GetComponent<ShopItem>(), item.SkinTips);
            }, type, item);
            adsIndex++;
        }
        foreach (var item in giftSkin)
        {
            giftParent.GetChild(giftIndex).GetComponent<ShopItem>().Init(
                Resources.Load<Sprite>(item.ImageResource),
                ConstData.HexToColor(item.EffectColor),
                newUnlockEffect.Contains(item),
                (type == ConstData.SkinType.ModelSkin ? GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Contains(item.id)
                : GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Contains(item.id)), item.Num, item, this, item.Desc);
            SetDefauseSelectItem(() =>
            {
                OnShopItemClick(giftParent.GetChild(giftIndex).GetComponent<ShopItem>(), item.SkinTips);
            }, type, item);
            giftIndex++;
        }
        foreach (var item in achieveSkin)
        {
            achieveParent.GetChild(achieveIndex).GetComponent<ShopItem>().Init(
                Resources.Load<Sprite>(item.ImageResource),
                ConstData.HexToColor(item.EffectColor),
                newUnlockEffect.Contains(item),
                (type == ConstData.SkinType.ModelSkin ? GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Contains(item.id)
                : GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Contains(item.id)), item.Num, item, this, item.Desc);
            SetDefauseSelectItem(() =>
            {
                OnShopItemClick(achieveParent.GetChild(achieveIndex).GetComponent<ShopItem>(), item.SkinTips);
            }, type, item);
            achieveIndex++;
        }
    }

    /// <summary>
    /// 排序皮肤
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    int SkinSort(SkinData left, SkinData right)
    {
        // Three-way comparison on Rank. Equal ranks return 0, and List.Sort is not stable, so
        // equal-rank items may appear in either order.
        if (left.Rank > right.Rank)
        {
            return 1;
        }
        else if (left.Rank == right.Rank)
        {
            return 0;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// 设置默认选中的
    /// </summary>
    /// <param name="action"></param>
    /// <param name="type"></param>
    /// <param name="skinData"></param>
    void SetDefauseSelectItem(System.Action action, ConstData.SkinType type, SkinData skinData)
    {
        // In random mode for this type, the random button's Select marker is shown and no item is
        // auto-selected, so selectedItem keeps its previous value. This runs once per item and
        // sets the same marker each time.
        if ((type == ConstData.SkinType.ModelSkin && isRandomSkin) || (type == ConstData.SkinType.Tail && isRandomTail))
        {
            randomBtn.transform.Find("Select").gameObject.SetActive(true);
        }
        else
            switch (type)
            {
                case ConstData.SkinType.ModelSkin:
                    if (GameAccountCahche.GetInstance().GameCacheInfo.CurSkin == skinData.id)
                    {
                        action();
                    }
                    break;
                case ConstData.SkinType.Tail:
                    if (GameAccountCahche.GetInstance().GameCacheInfo.CurTailEffect == skinData.id)
                    {
                        action();
                    }
                    break;
                case ConstData.SkinType.Mouth:
                    // Mouth items are compared with the model ID rather than with a stored mouth
                    // choice.
                    if (GameAccountCahche.GetInstance().GameCacheInfo.CurModelID == skinData.id)
                    {
                        action();
                    }
                    break;
            }
    }

    /// <summary>
    /// Treats the section's children as a pool. It reactivates them all, then adds prefab copies up
    /// to num or hides the surplus at the end. The content height comes from the visible count, and
    /// the method returns childCount, which includes hidden children.
    /// </summary>
    int CreateItemPrefab(ConstData.SkinType type, Transform itemParent, int num)
    {
        int itemIndex = itemParent.childCount;
        // The random button takes one slot in the random section, so that section needs one more
        // child than it has items; this also keeps the button from being hidden.
        if (itemParent == randomParent)
        {
            num += 1;
        }
        // All children are active again, so the branches below only have to hide or add the
        // difference.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            if (itemParent.GetChild(i).gameObject.activeSelf == false)
            {
                itemParent.GetChild(i).gameObject.SetActive(true);
            }
        }

        // Empty section: every slot is a new prefab copy, and itemIndex counts up from 0 to num.
        if (itemParent.childCount == 0)
        {
            GameObject skinObj = Resources.Load<GameObject>(ConstData.SkinPrefab);
            for (int i = 0; i < num; i++)
            {
                Instantiate(skinObj, itemParent);
                itemIndex += 1;
            }
        }
        else if (itemParent.childCount > num)
        {
            // Hides the trailing surplus. For example, 8 children with num 5 hides indices 7, 6
            // and 5 and leaves itemIndex at 5.
            int lastItemNumber = itemParent.childCount - num;
            for (int i = 0; i < lastItemNumber; i++)
            {
                itemParent.GetChild(itemParent.childCount - 1 - i).gameObject.SetActive(false);
            }
            itemIndex -= lastItemNumber;
        }
        else if (itemParent.childCount < num)
        {
            GameObject skinObj = Resources.Load<GameObject>(ConstData.SkinPrefab);
            // Tops up with new copies. For example, 4 children with num 6 adds 2, and itemIndex
            // becomes 6.
            int lackNumber = num - itemParent.childCount;
            itemIndex += lackNumber;
            for (int i = 0; i < lackNumber; i++)
            {
                Instantiate(skinObj, itemParent);
            }
        }

        // Height is the number of rows times itemHeight, three slots per row, rounded up. 7 slots
        // give 7/3 = 2 plus 1 for the remainder, so 3 × 225 = 675; 6 slots give 2 rows, or 450.
        // The width is fixed at 720.
        itemParent.GetComponent<RectTransform>().sizeDelta = new Vector2(720, (((itemIndex / 3) + ((itemIndex % 3 == 0) ? 0 : 1)) * itemHeight));
        return itemParent.childCount;
    }

    /// <summary>
    /// The array has one slot per UnlockType value and is indexed by UnlockType - 1. An item whose
    /// UnlockType is 0 or above the count throws IndexOutOfRangeException.
    /// </summary>
    int[] GetEffectNum(ConstData.SkinType type)
    {
        int[] nums = new int[System.Enum.GetValues(typeof(ConstData.UnlockType)).Length];
        foreach (var item in GameCache.GetInstance().SkinData.Values)
        {
            if (item.Type == (int)type)
            {
                nums[item.UnlockType - 1]++;
            }
        }
        return nums;
    }

    /// <summary>
    /// Rebuilds newUnlockEffect with this type's items whose condition the account now meets but
    /// which are not owned yet, plus gift-unlocked items of this type. Returns whether any were
    /// found. With isOpenPanel true, matched gift entries are removed from UnLockGiftList so they
    /// are granted only once.
    /// </summary>
    public bool GetNewUnlock(ConstData.SkinType type, bool isOpenPanel)
    {
        newUnlockEffect.Clear();
        int allGrage = GameAccountCahche.GetInstance().GameCacheInfo.CurGradingExp;
        // Read once before the loop, so every DefaultUse item in this call gets the default
        // treatment even after the loop sets CurTailEffect.
        bool isNoTail = GameAccountCahche.GetInstance().GameCacheInfo.CurTailEffect == 0;

        foreach (var item in GameCache.GetInstance().SkinData.Values)
        {
            // When no tail was set yet (0), the default-use items are forced as current and owned.
            // This applies to skins and tails alike, since both are keyed off the tail check.
            if (isNoTail && item.UnlockType == (int)ConstData.UnlockType.DefaultUse)
            {
                // With several DefaultUse skins, each one overwrites CurSkin, so the last one
                // enumerated becomes current; all of them are added as owned.
                if (item.Type == (int)ConstData.SkinType.ModelSkin)
                {
                    GameAccountCahche.GetInstance().GameCacheInfo.CurSkin = item.id;
                    if (!GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Contains(item.id))
                    {
                        GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Add(item.id);
                    }
                }
                else if (item.Type == (int)ConstData.SkinType.Tail)
                {
                    GameAccountCahche.GetInstance().GameCacheInfo.CurTailEffect = item.id;
                    if (!GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Contains(item.id))
                    {
                        GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Add(item.id);
                    }
                }
            }
            if (item.Type == (int)type)
            {
                switch ((ConstData.UnlockType)item.UnlockType)
                {
                    case ConstData.UnlockType.Grad:
                        // Total grading experience is compared with Num. For example, 1200 exp
                        // unlocks an item with Num 1000 but not one with Num 1500. The ownership
                        // check uses SkinList for ModelSkin and TailEffectList for any other type.
                        if (allGrage >= item.Num && (type == ConstData.SkinType.ModelSkin ? !GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Contains(item.id) : !GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Contains(item.id)))
                            newUnlockEffect.Add(item);
                        break;
                    case ConstData.UnlockType.KillCount:
                        if (GameAccountCahche.GetInstance().GameCacheInfo.killPlayerCount >= item.Num && (type == ConstData.SkinType.ModelSkin ? !GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Contains(item.id) : !GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Contains(item.id)))
                            newUnlockEffect.Add(item);
                        break;
                    case ConstData.UnlockType.GrossPts:
                        if (GameAccountCahche.GetInstance().GameCacheInfo.grossPts >= item.Num && (type == ConstData.SkinType.ModelSkin ? !GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Contains(item.id) : !GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Contains(item.id)))
                            newUnlockEffect.Add(item);
                        break;
                    case ConstData.UnlockType.WinCount:
                        if (GameAccountCahche.GetInstance().GameCacheInfo.winCount >= item.Num && (type == ConstData.SkinType.ModelSkin ? !GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Contains(item.id) : !GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Contains(item.id)))
                            newUnlockEffect.Add(item);
                        break;
                    case ConstData.UnlockType.LookAdvertising:
                        // Ad items are not unlocked by this check; their progress is counted down
                        // in ReduceSelectedWatchAdsNum. Timer, Gold, Buy, Achievement and
                        // DefaultUse items are not matched either.
                        break;
                    case ConstData.UnlockType.NoAds:
                        // NoAds items unlock once IsShowADS is false.
                        if (!GameAccountCahche.GetInstance().GameCacheInfo.IsShowADS && (type == ConstData.SkinType.ModelSkin ? !GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Contains(item.id) : !GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Contains(item.id)))
                        {
                            newUnlockEffect.Add(item);
                        }
                        break;
                }
            }
        }

        // Gift entries are added with no ownership check. Entries of the other skin type stay in
        // the list for the other tab.
        if (GameAccountCahche.GetInstance().GameCacheInfo.UnLockGiftList.Count > 0)
        {
            for (int i = 0; i < GameAccountCahche.GetInstance().GameCacheInfo.UnLockGiftList.Count; i++)
            {
                var skin = GameCache.GetInstance().SkinData[GameAccountCahche.GetInstance().GameCacheInfo.UnLockGiftList[i]];
                if (skin.Type == (int)type)
                {
                    newUnlockEffect.Add(skin);
                    if (isOpenPanel)
                    {
                        // i steps back so the entry shifted into slot i is not skipped.
                        GameAccountCahche.GetInstance().GameCacheInfo.UnLockGiftList.RemoveAt(i);
                        i -= 1;
                    }
                }
            }
        }

        return newUnlockEffect.Count > 0;
    }

    /// <summary>
    /// Restores the preview to the account's current choice after a tab switch. For skins, it
    /// applies the CurSkin material even in random mode, where the character may be hidden. For
    /// tails, SetTail also stores CurTailEffect again and re-inits the main player.
    /// </summary>
    void SetDefaultEffect(ConstData.SkinType type)
    {
        switch (type)
        {
            case ConstData.SkinType.ModelSkin:
                // The model is not rebuilt here, so the material goes onto whichever model
                // CreteRole built last.
                roleObj.transform.Find("Skin/Character/" + ConstData.ModelSkin).GetComponent<SkinnedMeshRenderer>().material = Resources.Load<Material>(GameCache.GetInstance().SkinData[GameAccountCahche.GetInstance().GameCacheInfo.CurSkin].Resource);
                if (isRandomSkin)
                {
                    unlockDesc.text = "Use a random unlocked skin";
                }
                break;
            case ConstData.SkinType.Tail:
                if (!isRandomTail)
                {
                    SetTail(GameCache.GetInstance().SkinData[GameAccountCahche.GetInstance().GameCacheInfo.CurTailEffect]);
                }
                else
                {
                    SetRandomTail();
                }
                break;
            case ConstData.SkinType.Mouth:
                break;
        }
    }

    /// <summary>
    /// Moves the highlight to the clicked item, and only the selected item can watch ads. An owned
    /// item becomes the active choice and turns off random mode for its type. A locked item is only
    /// previewed: the model may be rebuilt and a tail shown at full scale, while the account's
    /// choice is not touched. In both cases the random marker is cleared and the description
    /// replaced.
    /// </summary>
    public void OnShopItemClick(ShopItem shopItem, string desc)
    {
        if (selectedItem != null)
        {
            selectedItem.HideSelectImg();
            selectedItem.CanNotClickWatchAds();
        }
        shopItem.CanClickWatchAds();
        SoundManage.GetInstance().PlayerSound(gameObject, "Click1");
        selectedItem = shopItem;
        selectedItem.ShowSelectImg();
        // SetChosedEffect writes CurSkin or CurTailEffect, so it runs only for owned items.
        if (selectedItem.isUnlock)
        {
            FirebaseEvent.FirebaseEvent_ChangeSkin(shopItem.GetSkinData().id);
            SetChosedEffect(selectedItem);
            if (shopItem.GetSkinData().Type == (int)ConstData.SkinType.ModelSkin)
            {
                isRandomSkin = false;
                GameAccountCahche.GetInstance().GameCacheInfo.isRandomSkin = false;
            }
            if (shopItem.GetSkinData().Type == (int)ConstData.SkinType.Tail)
            {
                GameAccountCahche.GetInstance().GameCacheInfo.isRandomTail = false;
                isRandomTail = false;
            }
        }
        else
        {
            switch ((ConstData.SkinType)shopItem.GetSkinData().Type)
            {
                case ConstData.SkinType.ModelSkin:
                    // Compared with curModelID, the previewed model, so previewing a locked skin
                    // leaves CurModelID unchanged.
                    if (shopItem.GetSkinData().Model != curModelID)
                    {
                        // The destroyed Character can still be found until the end of the frame,
                        // which is why SetRoleMaterial waits one frame before looking it up.
                        Destroy(roleObj.transform.Find("Skin/Character").gameObject);
                        CreteRole(shopItem.GetSkinData().Model);
                    }
                    StartCoroutine(SetRoleMaterial(Resources.Load<Material>(shopItem.GetSkinData().Resource)));
                    break;
                case ConstData.SkinType.Tail:
                    showTail.transform.localScale = Vector3.one;
                    showTail.sprite = Resources.Load<Sprite>(shopItem.GetSkinData().ImageResource);
                    showTail.color = ConstData.HexToColor(shopItem.GetSkinData().EffectColor);
                    break;
            }
        }
        randomBtn.transform.Find("Select").gameObject.SetActive(false);
        unlockDesc.text = desc;
    }

    void SetChosedEffect(ShopItem item)
    {
        switch ((ConstData.SkinType)item.GetSkinData().Type)
        {
            case ConstData.SkinType.ModelSkin:
                SetSkin(item.GetSkinData());
                break;
            case ConstData.SkinType.Tail:
                SetTail(item.GetSkinData());
                break;
            case ConstData.SkinType.Mouth:
                break;
        }
    }

    /// <summary>
    /// Waits one frame so that a Character destroyed this frame is gone and Find returns the newly
    /// created one. Then it applies the material and swaps the Random placeholder back to the
    /// character.
    /// </summary>
    IEnumerator SetRoleMaterial(Material material)
    {
        yield return null;
        roleObj.transform.Find("Skin/Character/" + ConstData.ModelSkin).GetComponent<SkinnedMeshRenderer>().material = material;
        roleObj.transform.Find("Skin/Character").gameObject.SetActive(true);
        roleObj.transform.Find("Skin/Random").gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts the visible tab into random mode and stores the flag. The highlighted item is unmarked
    /// but stays in selectedItem, so it remains the target of the ad count-down.
    /// </summary>
    void OnRandomBtnClick()
    {
        SoundManage.GetInstance().PlayerSound(gameObject, "Click1");
        if (isSkinShow)
        {
            SetRandomSkin();
        }
        else if (isTailShow)
        {
            SetRandomTail();
        }
        // Unity's implicit bool is false both for null and for a destroyed object.
        if (selectedItem)
        {
            selectedItem.HideSelectImg();
        }
        randomBtn.transform.Find("Select").gameObject.SetActive(true);
    }

    /// <summary>
    /// Turns on random tail mode and shows the unknown-tail sprite untinted at 0.7 scale. Only a
    /// full-scale image is shrunk, and SetTail or a locked-tail preview sets it back to full scale.
    /// </summary>
    void SetRandomTail()
    {
        if (!isRandomTail)
        {
            isRandomTail = true;
            GameAccountCahche.GetInstance().GameCacheInfo.isRandomTail = true;
        }
        showTail.sprite = Resources.Load<Sprite>("UI/maps_unknown");
        showTail.color = Color.white;
        unlockDesc.text = "Use a random unlocked tail";
        if (showTail.transform.localScale == Vector3.one)
        {
            showTail.transform.localScale = new Vector3(0.7f, 0.7f, 1);
        }
    }

    /// <summary>
    /// Makes a tail current: it shows the sprite and tint at full scale, stores the ID as
    /// CurTailEffect and re-inits the main player with the current model and white. It does not
    /// clear isRandomTail; OnShopItemClick does that.
    /// </summary>
    void SetTail(SkinData skin)
    {
        if (showTail.transform.localScale != Vector3.one)
        {
            showTail.transform.localScale = Vector3.one;
        }
        showTail.sprite = Resources.Load<Sprite>(skin.ImageResource);
        showTail.color = ConstData.HexToColor(skin.EffectColor);
        GameAccountCahche.GetInstance().GameCacheInfo.CurTailEffect = skin.id;
        PlayerManage.GetInstance().MainPlayer.Init(GameCache.GetInstance().ModelData[GameAccountCahche.GetInstance().GameCacheInfo.CurModelID], Color.white);
    }

    /// <summary>
    /// Turns on random skin mode and swaps the Character preview for the Random placeholder. The
    /// swap and the text change happen only while the character is active, so repeated calls change
    /// nothing.
    /// </summary>
    void SetRandomSkin()
    {
        if (!isRandomSkin)
        {
            isRandomSkin = true;
            GameAccountCahche.GetInstance().GameCacheInfo.isRandomSkin = true;
        }
        if (roleObj.transform.Find("Skin/Character").gameObject.activeSelf)
        {
            roleObj.transform.Find("Skin/Character").gameObject.SetActive(false);
            roleObj.transform.Find("Skin/Random").gameObject.SetActive(true);
            unlockDesc.text = "Use a random unlocked skin";
        }
    }

    /// <summary>
    /// Makes an owned skin current and turns off random mode. It rebuilds the preview when the
    /// model differs, stores the model and skin IDs, re-inits the main player and makes sure the
    /// character, not the placeholder, is visible.
    /// </summary>
    void SetSkin(SkinData skin)
    {
        if (isRandomSkin)
        {
            isRandomSkin = false;
            GameAccountCahche.GetInstance().GameCacheInfo.isRandomSkin = false;
        }
        // A locked-skin preview can leave curModelID different from CurModelID, so a rebuild
        // happens when the skin's model differs from either of them.
        if (skin.Model != GameAccountCahche.GetInstance().GameCacheInfo.CurModelID || skin.Model != curModelID)
        {
            GameAccountCahche.GetInstance().GameCacheInfo.CurModelID = skin.Model;
            Destroy(roleObj.transform.Find("Skin/Character").gameObject);
            CreteRole(skin.Model);
        }
        // The material is applied one frame later, after any old Character is gone.
        StartCoroutine(SetRoleMaterial(Resources.Load<Material>(skin.Resource)));
        GameAccountCahche.GetInstance().GameCacheInfo.CurSkin = skin.id;
        PlayerManage.GetInstance().MainPlayer.Init(GameCache.GetInstance().ModelData[GameAccountCahche.GetInstance().GameCacheInfo.CurModelID], Color.white);
        // The check is made before the deferred destroy, so it can read the old Character;
        // SetRoleMaterial shows the character again either way.
        if (!roleObj.transform.Find("Skin/Character").gameObject.activeSelf)
        {
            roleObj.transform.Find("Skin/Character").gameObject.SetActive(true);
            roleObj.transform.Find("Skin/Random").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Counts one finished ad against the selected item, in both the stored counter and the item's
    /// display. Expects selectedItem to be set, or the first line throws NullReferenceException. At
    /// zero or below, the tab matching the item's type is rebuilt so the unlock shows up; otherwise
    /// only CheckNewUnlockEffect runs.
    /// </summary>
    public void ReduceSelectedWatchAdsNum()
    {
        GameAccountCahche.GetInstance().GameCacheInfo.GetTimeUnlockEffectInfo(selectedItem.GetSkinData().id).needWatchAdsCount--;
        selectedItem.ReduceWatchAdsCount();
        if (GameAccountCahche.GetInstance().GameCacheInfo.GetTimeUnlockEffectInfo(selectedItem.GetSkinData().id).needWatchAdsCount <= 0)
        {
            GameAccountCahche.GetInstance().GameCacheInfo.CheckNewUnlockEffect();
            // Both flags are cleared because each tab handler returns early while its own tab is
            // showing.
            isSkinShow = false;
            isTailShow = false;
            if (GameCache.GetInstance().SkinData[selectedItem.GetSkinData().id].Type == (int)ConstData.SkinType.ModelSkin)
            {
                OnSkinBtnClick(false);
            }
            else if (GameCache.GetInstance().SkinData[selectedItem.GetSkinData().id].Type == (int)ConstData.SkinType.Tail)
            {
                OnTailBtnClick(false);
            }
        }
        else
        {
            GameAccountCahche.GetInstance().GameCacheInfo.CheckNewUnlockEffect();
        }
    }
}
