/*
 * Drives one skin tile in the shop. Awake finds the tile's child objects by name, and Init must
 * run after it to fill them from a skin's data and unlock state. Unlocked tiles show only the
 * skin. Locked tiles are greyed and show a price, a tip panel with text or a progress count, or a
 * watch-ads button, depending on the skin's unlock type. Clicks on the tile go to the owning
 * ShopPanel, while public methods let other code toggle the selection frame and the ads button and
 * refresh the remaining-ads label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ShopItem : MonoBehaviour, IPointerClickHandler
{
    // 主图
    private Image mainImg;
    // new Tips
    private GameObject newImg;
    // 下方价格解锁等Tips
    private GameObject pricePar;
    // 看广告解锁
    private Button watchAds;
    // 下方解锁条件等Tips
    private Text desc;
    // 下方价格价格
    private Text priceTxt;
    // 选中的框
    private GameObject selectImg;
    // 上方文字面板
    private GameObject maskImg;
    // 皮肤数据
    private SkinData skinData;
    // 父面板
    private ShopPanel shopPanel;
    // 是否已经解锁
    [HideInInspector]
    public bool isUnlock = false;
    // Use this for initialization
    void Awake()
    {
        // Child lookups use exact names, so renaming New, Price, Desc, Select, Image or WatchAds
        // in the prefab makes Find return null and the next access throw.
        newImg = transform.Find("New").gameObject;
        pricePar = transform.Find("Price").gameObject;
        desc = transform.Find("Desc").GetComponentInChildren<Text>();
        priceTxt = pricePar.transform.Find("desc").GetComponent<Text>();
        selectImg = transform.Find("Select").gameObject;

        mainImg = transform.Find("Image").GetComponent<Image>();

        watchAds = transform.Find("WatchAds").GetComponent<Button>();
    }
    /// <summary>
    /// 实例化皮肤设置
    /// </summary>
    /// <param name="image">皮肤图片</param>
    /// <param name="color">皮肤颜色</param>
    /// <param name="isNew">是否是新的</param>
    /// <param name="isUnlock">是否已经解锁</param>
    /// <param name="price">价格</param>
    /// <param name="skinData">皮肤数据</param>
    public void Init(Sprite image, Color color, bool isNew, bool isUnlock, int price, SkinData skinData, ShopPanel panel, string desc = "")
    {
        // overrideSprite takes precedence over the Image's own sprite; the color argument is
        // replaced by grey below when the skin is locked.
        mainImg.overrideSprite = image;
        mainImg.color = color;

        this.isUnlock = isUnlock;
        if (isNew)
        {
            newImg.SetActive(true);
        }
        else
        {
            newImg.SetActive(false);
        }

        // Locked skins get a fixed dark grey tint whatever color was passed in.
        if (isUnlock)
        {
            // 已解锁
            pricePar.SetActive(false);
            priceTxt.gameObject.SetActive(false);
            this.desc.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            // 未解锁
            mainImg.color = ConstData.HexToColor("515151FF");
            pricePar.SetActive(true);
            priceTxt.gameObject.SetActive(true);
            this.desc.transform.parent.gameObject.SetActive(false);
        }

        this.skinData = skinData;
        selectImg.SetActive(false);
        shopPanel = panel;

        // Unlocked tiles stop here, so the unlock-type layout below and the listener reset are
        // skipped.
        if(isUnlock)
        {
            pricePar.SetActive(false);
            this.desc.transform.parent.gameObject.SetActive(false);
            watchAds.gameObject.SetActive(false);
            return;
        }
        // Clearing first lets Init run again on the same tile without stacking a second
        // WatchAdsBtnClick listener.
        watchAds.onClick.RemoveAllListeners();
        switch (skinData.UnlockType)
        {
            // Gold to DefaultUse all show the plain price.
            case (int)ConstData.UnlockType.Gold: case (int)ConstData.UnlockType.Grad: case (int)ConstData.UnlockType.Buy: case (int)ConstData.UnlockType.Achievement: case (int)ConstData.UnlockType.DefaultUse:
                this.desc.transform.parent.gameObject.SetActive(false);
                pricePar.SetActive(true);
                watchAds.gameObject.SetActive(false);
                priceTxt.text = price.ToString();
                break;
            // Timer and NoAds show only the caller's text on an orange panel. The icon is hidden and
            // the text's left offset is 0, so it fills the panel.
            case (int)ConstData.UnlockType.Timer: case (int)ConstData.UnlockType.NoAds:
                this.desc.transform.parent.GetComponent<Image>().color = ConstData.HexToColor("FFA800FF");
                this.desc.GetComponent<RectTransform>().offsetMin = new Vector2(0,0);
                this.desc.transform.parent.Find("Image").gameObject.SetActive(false);
                SetItemDesc(desc);
                break;
            case (int)ConstData.UnlockType.LookAdvertising:
                pricePar.SetActive(false);
                this.desc.transform.parent.gameObject.SetActive(false);
                watchAds.gameObject.SetActive(true);
                CanClickWatchAds();
                // The label reads this skin id's cached remaining count, so a count of 3 shows "3
                // Ads Left".
                watchAds.GetComponentInChildren<Text>().text = GameAccountCahche.GetInstance().GameCacheInfo.GetTimeUnlockEffectInfo(skinData.id).needWatchAdsCount + " Ads Left";
                watchAds.onClick.AddListener(WatchAdsBtnClick);
                break;
            case (int)ConstData.UnlockType.KillCount:
                // Shows progress as current/target, with the price argument used as the target; 12
                // kills against a price of 50 gives "12/50".
                SetAchieveItem("Store_icon_kill",string.Format("{0}/{1}", GameAccountCahche.GetInstance().GameCacheInfo.killPlayerCount.ToString(), price.ToString()));
                break;
            case (int)ConstData.UnlockType.GrossPts:
                // Both sides are shortened, so 25400 points against a price of 100000 shows
                // "25k/100k".
                SetAchieveItem("Store_icon_Pts",string.Format("{0}/{1}", SetNumToKStyle(GameAccountCahche.GetInstance().GameCacheInfo.grossPts), SetNumToKStyle(price)));
                break;
            case (int)ConstData.UnlockType.WinCount:
                SetAchieveItem("Store_icon_win",string.Format("{0}/{1}", GameAccountCahche.GetInstance().GameCacheInfo.winCount.ToString(), price.ToString()));
                break;
        }

        // Runs for every locked type, so the ads button ends disabled even in the LookAdvertising
        // case, and clicks do nothing until CanClickWatchAds is called again.
        CanNotClickWatchAds();
    }

    private void SetAchieveItem(string sprite, string desc)
    {
        // Achievement tips use a cyan panel and a 50-unit left text offset that leaves room for
        // the icon, the reverse of the Timer/NoAds layout.
        this.desc.transform.parent.GetComponent<Image>().color = ConstData.HexToColor("34D7EDFF");
        this.desc.GetComponent<RectTransform>().offsetMin = new Vector2(50,0);
        // The icon is loaded from Resources under UI/ and resized to the sprite's native size.
        this.desc.transform.parent.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/" + sprite);
        this.desc.transform.parent.Find("Image").GetComponent<Image>().SetNativeSize();
        this.desc.transform.parent.Find("Image").gameObject.SetActive(true);
        SetItemDesc(desc);
    }

    string SetNumToKStyle(int num){
        // Integer division truncates, so 999 stays "999", 1999 becomes "1k" and 25400 becomes
        // "25k"; negative values are below 1000 and print unchanged.
        if(num < 1000){
            return num.ToString();
        }
        else{
            return (num / 1000).ToString() + "k";
        }
    }



    private void SetItemDesc(string desc)
    {
        // Hides the price and the ads button so that only the tip panel shows at the bottom of the
        // tile.
        pricePar.SetActive(false);
        this.desc.transform.parent.gameObject.SetActive(true);
        watchAds.gameObject.SetActive(false);
        this.desc.text = desc;
    }

    private void WatchAdsBtnClick()
    {
        // Plays the click sound, logs an analytics event only when the SDK flag is on, then asks
        // the ads manager to show a video.
        SoundManage.GetInstance().PlayerSound(gameObject, "Click1");
        if(ConstData.IsUseSDK){
            FirebaseEvent.WatchAdsForSkin();
        }
        ADSManage.GetInstance().ShowVideoIgnorePay();
    }

    /// <summary>
    /// 显示选中框
    /// </summary>
    public void ShowSelectImg()
    {
        selectImg.SetActive(true);
    }
    /// <summary>
    /// 隐藏选中框
    /// </summary>
    public void HideSelectImg()
    {
        selectImg.SetActive(false);
    }


    public SkinData GetSkinData()
    {
        return skinData;
    }

    /// <summary>
    /// 点击
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        // The New badge goes off on the first click and stays off until Init sets it again.
        if (newImg.activeSelf)
            newImg.SetActive(false);
        // shopPanel is set only in Init, so a click before Init throws here.
        shopPanel.OnShopItemClick(this,skinData.SkinTips);
    }

    public void CanClickWatchAds()
    {
        // Toggles the Button component rather than the GameObject, so the button stays visible but
        // ignores clicks while disabled.
        watchAds.enabled = true;
    }

    public void CanNotClickWatchAds()
    {
        watchAds.enabled = false;
    }

    public void ReduceWatchAdsCount()
    {
        // Requests the next video, then rewrites the label from the cached count; this method does
        // not change that count itself.
        ADSManage.GetInstance().RequestVideo();
        watchAds.GetComponentInChildren<Text>().text = GameAccountCahche.GetInstance().GameCacheInfo.GetTimeUnlockEffectInfo(skinData.id).needWatchAdsCount + " Ads Left";
    }
}
