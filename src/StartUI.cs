/*
 * Drives the main menu shown before a match and the hand-off into it. Awake wires the buttons,
 * fills in the grade panel and the player name from the account cache, and advances the timed
 * gift. Start has two branches keyed on GameCache.IntoGame: on the menu it builds a hidden store,
 * grants no-ads skins, shows prompts and sets up the preview character. Once the scene chosen by
 * RandomMap has loaded and this UI is created again, it sets up the camera and enters the match,
 * then destroys itself. Update watches the name field for two fixed codes and rotates the preview
 * while the pointer is held over RotArea.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Firebase;

public class StartUI : MonoBehaviour
{
    public Text _GradeName ;
    public Text ExpValue;
    public GameObject skinNewText ;
    public GameObject modeNewObj;
    public Image _GradeImage;
    public Image _GradeExp;
    public Button _ADSBtn;
    public Button _SettingBtn;
    public Button _StartNormalBtn;
    public Button _GameModeBtn;
    public Button _SkinBtn;
    public Button _StartChickenBtn;
    public Button _StartSoloBtn;
    public InputField _PlayerName;
    /// <summary>
    /// Set in Awake; Instance() falls back to a scene lookup while it is still null.
    /// </summary>
    public static StartUI instance ;
    public GameObject Other;
    public GameObject Player ;
    public GameObject RotArea ; 
    public GameObject TimeGift ;
    /// <summary>
    /// Skin last applied to the preview by ChangeSkin; -1 means no skin has been applied yet, so
    /// OnClickStart sees a change.
    /// </summary>
    private int OldSkin = -1;
    /// <summary>
    /// Name shown when the menu opened; it replaces an empty name field at start and is the
    /// baseline for reporting a name change.
    /// </summary>
    private string OldName ;
    /// <summary>
    /// Ids of skins whose unlock type is NoAds, filled in Start and listed by the no-ads offer.
    /// </summary>
    public List<int> noAds;
    public WatchVideoUI WatchVideoGift;
    public GameObject HideOjb; 
    public GameObject StartShowCity;
    /// <summary>
    /// Model id of the Character currently under Player; SetSkin rebuilds it only when the selected
    /// skin uses another model.
    /// </summary>
    private int curModelID ;
    private Camera UICamera;
    /// <summary>
    /// Store panel created hidden in Start so CheckNew can query it, or created lazily by
    /// OnClickSkin.
    /// </summary>
    private ShopPanel objStore;
    /// <summary>
    /// Keeps the full unlock from the second name code to one run while the name still starts with
    /// it.
    /// </summary>
    private bool isAdmin;

    /// <summary>
    /// Returns the cached instance, otherwise finds the object named UI_StartUI without caching the
    /// result.
    /// </summary>
    public static StartUI Instance()
    {
        if (instance == null)
        {
            return GameObject.Find("UI_StartUI").GetComponent<StartUI>() ;
        }
        return instance;
    }
    void Awake()
    {
        // Assigned first so that code reached from Awake and Start can use the static reference.
        instance = this;
        _ADSBtn.onClick.AddListener(OnClickADS);
        _SettingBtn.onClick.AddListener(OnClickSetting);
        // Each start button passes its own mode; OnClickStart stores it in CreateGame.GameMode
        // before loading.
        _StartNormalBtn.onClick.AddListener(() => 
        { OnClickStart(ConstData.GameMode.Normal); });
        _StartSoloBtn.onClick.AddListener(() =>
        { OnClickStart(ConstData.GameMode.Solo); });
        _StartChickenBtn.onClick.AddListener(() =>
        { OnClickStart(ConstData.GameMode.Chicken); });
        _SkinBtn.onClick.AddListener(OnClickSkin);
        _GameModeBtn.onClick.AddListener(OnClickGameMode);
        Other = transform.Find("Other").gameObject;
        // The UI camera is two levels up the hierarchy; Update uses it to turn the pointer into a
        // world point.
        UICamera = transform.parent.parent.Find("Camera").GetComponent<Camera>();
        // Preview root; SetSkin later adds a Character child or shows its Random child.
        Player = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/SkinStart"));
        // CurGrading indexes the grade table; that grade supplies the name, colour, icon and the
        // experience cap.
        GradeData CurGrade = GameCache.GetInstance().GradeData[GameAccountCahche.GetInstance().GameCacheInfo.CurGrading];
        _GradeName.text = CurGrade.Name;
        _GradeName.color = ConstData.HexToColor(CurGrade.ExpColor);
        ExpValue.text = GameAccountCahche.GetInstance().GameCacheInfo.CurGradingExp.ToString() + " / " + CurGrade.ValueMax.ToString();
        // Multiplying by 1.0f keeps the division from being integer division: 30 exp out of a cap
        // of 120 fills 0.25.
        _GradeExp.fillAmount = 1.0f * GameAccountCahche.GetInstance().GameCacheInfo.CurGradingExp / CurGrade.ValueMax ;
        _GradeExp.color = ConstData.HexToColor(CurGrade.ExpColor);
        _PlayerName.text = GameAccountCahche.GetInstance().GameCacheInfo.Name;
        OldName = _PlayerName.text;
        _GradeImage.sprite = Resources.Load(CurGrade.Resource, typeof(Sprite)) as Sprite ;
        _ADSBtn.gameObject.SetActive(GameAccountCahche.GetInstance().GameCacheInfo.IsShowADS);
        // The StartCity object is looked up by name and hidden while this menu is up.
        StartShowCity = GameObject.Find("StartCity") ;
        StartShowCity.SetActive(false);
        // For an exact 3:4 screen, such as 1536x2048, the start button group is moved to y = 55.
        if ((float)Screen.width / (float)Screen.height == 0.75f)
        {
            _StartNormalBtn.transform.parent.localPosition = new Vector3(0, 55f, 0) ;
        }
        if (GameAccountCahche.GetInstance().GameCacheInfo.IsFindGift)
        {
            // With no gift in progress, the first entry of SpecialAwardsData becomes the current
            // gift; the loop breaks after one pass.
            if (GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfo == null)
            {
                foreach (var cur in GameCache.GetInstance().SpecialAwardsData.Values)
                {           
                    GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfo = new GameCacheInfo.GiftInfo() ;
                    GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfo.Init(cur);
                    if (GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfo.Type == GameCacheInfo.GiftInfo.UnLockType.CountDown)
                    {
                        TimeGift.SetActive(true);
                        TimeGift.GetComponent<ActivityUI>().Init();
                    } 
                    break;
                }
            }
            else
            {
                // A pending tip announces the gift skin stored in OldSkinID, then clears the flag
                // so it shows once.
                if (GameAccountCahche.GetInstance().GameCacheInfo.IsShowTips)
                {
                    skinNewText.SetActive(true);
                    MessageMgr.Instance.CreateMessageTextureUI(GameCache.GetInstance().TipsData[15].Desc,GameCache.GetInstance().TipsData[16].Desc , new int[] { GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfo.OldSkinID });
                    GameAccountCahche.GetInstance().GameCacheInfo.IsShowTips = false ;
                } 
                if (GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfo.Type == GameCacheInfo.GiftInfo.UnLockType.CountDown)
                {
                    // Seconds left until FinishTime in UTC; zero or less means the countdown has
                    // ended.
                    double lastNum = (GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfo.FinishTime - System.DateTime.UtcNow).TotalSeconds;
                    if (lastNum <= 0)
                    {
                        // Completion: the finished skin becomes OldSkinID for the message and is
                        // added to UnLockGiftList.
                        GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfo.OldSkinID = GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfo.SkinID;
                        skinNewText.SetActive(true);
                        MessageMgr.Instance.CreateMessageTextureUI(GameCache.GetInstance().TipsData[15].Desc, GameCache.GetInstance().TipsData[16].Desc, new int[] { GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfo.OldSkinID });
                        GameAccountCahche.GetInstance().GameCacheInfo.IsShowTips = false;
                        GameAccountCahche.GetInstance().GameCacheInfo.UnLockGiftList.Add(GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfo.SkinID);
                        // Gifts are chained by id; for gift 3 the code looks for 4 and
                        // re-initialises CurGiftInfo with it if it exists.
                        int nextGiftID = GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfo.GrifID + 1;
                        if (GameCache.GetInstance().SpecialAwardsData.ContainsKey(nextGiftID))
                        {
                            GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfo.Init(GameCache.GetInstance().SpecialAwardsData[nextGiftID]);
                            if (GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfo.Type == GameCacheInfo.GiftInfo.UnLockType.CountDown)
                            {
                                TimeGift.SetActive(true);
                                TimeGift.GetComponent<ActivityUI>().Init();
                            }
                            else
                            {
                                TimeGift.SetActive(false);
                            }
                        }
                        else
                        {
                            // The last gift in the chain has been reached, so gift tracking stops
                            // and later launches take the IsFindGift-false branch.
                            GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfo = null;
                            GameAccountCahche.GetInstance().GameCacheInfo.IsFindGift = false; 
                        }  
                    }
                    else
                    {
                        // Countdown still running: stores the remaining seconds before
                        // ActivityUI.Init runs.
                        GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfo.LastNum = (GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfo.FinishTime - System.DateTime.UtcNow).TotalSeconds;
                        TimeGift.SetActive(true);
                        TimeGift.GetComponent<ActivityUI>().Init();
                    }
                }
                else
                {
                    TimeGift.SetActive(false);
                }
            }
        }
        else
        {
            TimeGift.SetActive(false) ;
        }

        // When no timed gift is showing, id 15 is added to UnLockGiftList unless it is already
        // owned as a tail effect or already pending.
        if (!TimeGift.activeSelf && !GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Contains(15) && !GameAccountCahche.GetInstance().GameCacheInfo.UnLockGiftList.Contains(15))
        {
            GameAccountCahche.GetInstance().GameCacheInfo.UnLockGiftList.Add(15);
        }
    }
    void Start ()
    {
        // IntoGame is set by RandomMap before it loads the match scene, so this branch runs when
        // the UI is created again in that scene.
        if (GameCache.GetInstance().IntoGame)
        {
            Camera.main.orthographic = true;
            Camera.main.orthographicSize = 15;
            // A negative near plane keeps objects in front of the orthographic camera from being
            // clipped.
            Camera.main.nearClipPlane = -300;
            CreateGame.Instance.SetPos();
            CreateGame.Instance.ShowMap();
            Player.SetActive(false);
            // StartGame destroys this UI through EnterMatch for Solo, Normal and Chicken.
            StartGame();
        }
        else
        {
            // Created under the same parent as this UI and left hidden; CheckNew calls it later in
            // this method.
            objStore = GameObject.Instantiate(Resources.Load("Prefab/UI_Store") as GameObject, gameObject.transform.parent).GetComponent<ShopPanel>();
            objStore.gameObject.SetActive(false);
            if (!GameAccountCahche.GetInstance().GameCacheInfo.IsShowModeNew)
            {
                modeNewObj.SetActive(true);
            }
            // A pending double-reward popup is shown once, and the flag is cleared first.
            if (GameCache.GetInstance().IsDoubleReward)
            {
                GameCache.GetInstance().IsDoubleReward = false;
                MulRewardMsgUI.CreateMulRewardMsg(GameCache.GetInstance().Reward);
            }

            noAds = new List<int>();
            foreach (var item in GameCache.GetInstance().SkinData.Values)
            {
                if (item.UnlockType != (int)ConstData.UnlockType.NoAds)
                {
                    continue;
                }
                // When ads are already off, every unowned NoAds skin is queued in UnLockGiftList;
                // owned or not, its id still goes into noAds.
                if (!GameAccountCahche.GetInstance().GameCacheInfo.IsShowADS)//广告免费
                {
                    if (!GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Contains(item.id))
                    {
                        GameAccountCahche.GetInstance().GameCacheInfo.UnLockGiftList.Add(item.id);
                    }
                }
                noAds.Add(item.id);
            }

            // A restored purchase turns ads off, hides the ads button, lists the NoAds skins in a
            // message and queues them all for unlocking.
            if (GameCache.GetInstance().isAppleRestoreSuccess)
            {
                if (ConstData.IsUseSDK)
                {
                    FirebaseEvent.NoAdsSuccess();
                }
                GameAccountCahche.GetInstance().GameCacheInfo.IsShowADS = false;
                if (instance)
                {
                    instance._ADSBtn.gameObject.SetActive(GameAccountCahche.GetInstance().GameCacheInfo.IsShowADS);
                }
                MessageMgr.Instance.CreateMessageTextureUI(GameCache.GetInstance().TipsData[15].Desc, GameCache.GetInstance().TipsData[17].Desc, instance.noAds.ToArray());
                foreach (var item in instance.noAds)
                {
                    GameAccountCahche.GetInstance().GameCacheInfo.UnLockGiftList.Add(item);
                }
                CheckNew();
                GameCache.GetInstance().isAppleRestoreSuccess = false;
            }
            // The skin button animation plays only while TimeUnlockEffectList has entries.
            if (GameAccountCahche.GetInstance().GameCacheInfo.TimeUnlockEffectList.Count > 0)
            {
                _SkinBtn.GetComponentInChildren<Animation>().enabled = true ;
            }
            else
            {
                _SkinBtn.GetComponentInChildren<Animation>().enabled = false;
            }
            ADSManage.GetInstance().RequestVideo();
            // Adds CheckOnline to the GameCache object only if it does not already have one.
            if (GameCache.GetInstance().gameObject.GetComponent<CheckOnline>() == null)
            {
                GameCache.GetInstance().gameObject.AddComponent<CheckOnline>();
            }
            // For screens within 0.01 of 3:4 the random-skin preview is scaled to 0.9 and raised
            // slightly.
            if (Mathf.Abs((float)Screen.width / (float)Screen.height - 0.75f) <= 0.01f)
            {
                Player.transform.Find("Random").transform.localScale = Vector3.one * 0.9f;
                Player.transform.Find("Random").localPosition = new Vector3(0f, 0.2f);
            }
            // The rating prompt appears only when the last game was a win and winCount is exactly
            // 2.
            if (GameAccountCahche.GetInstance().GameCacheInfo.isWin && GameAccountCahche.GetInstance().GameCacheInfo.winCount == 2)
            {
                GameObject obj = MessageMgr.Instance.CreateRateUs();
                obj.transform.Find("BackMask/Btn_yes").GetComponent<Button>().onClick.AddListener(() =>
                {
                    // In the Windows and macOS editors the yes button returns at once and the
                    // popup stays open.
                    if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
                    {
                        return;
                    }
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
                    AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
                    AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    // Builds a market URI from the app identifier and opens it with an Android
                    // ACTION_VIEW intent.
                    AndroidJavaObject uriObj = new AndroidJavaObject("java.lang.String", "market://details?id=" + Application.identifier);
                    AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", new object[2] { intentClass.GetStatic<AndroidJavaObject>("ACTION_VIEW"), uriClass.CallStatic<AndroidJavaObject>("parse", new object[1] { uriObj }) });
                    currentActivity.Call("startActivity", new object[1] { intentObject });//跳转到谷歌市场  
                    MessageMgr.Instance.RemoveMessage(obj);
                    Destroy(obj.gameObject);
                });
                obj.transform.Find("BackMask/CloseButton").GetComponent<Button>().onClick.AddListener(() =>
                {
                    Destroy(obj.gameObject);
                    MessageMgr.Instance.RemoveMessage(obj);
                }) ;
            }
            // If an earlier step already showed the new-item badge, the store is not queried
            // again.
            if (!skinNewText.gameObject.activeSelf)
            {
                CheckNew();
            }
            SetSkin(GameAccountCahche.GetInstance().GameCacheInfo.isRandomSkin);
        }        
    }

    /// <summary>
    /// Grays the menu behind the game-mode picker before creating it.
    /// </summary>
    private void OnClickGameMode()
    {
        SoundManage.GetInstance().PlayerSound(gameObject, "Click1");
        HideBtn();
        GameModesUI.CreateGameModesUI();
    }

    /// <summary>
    /// Tints the skin button, its video icon, the start and mode buttons and the badge to a dark
    /// gray, and hides HideOjb; ShowBtn reverses all of this.
    /// </summary>
    void HideBtn()
    {
        _SkinBtn.GetComponent<Image>().color = ConstData.HexToColor("606060FF");
        _SkinBtn.transform.Find("Video/Video").GetComponent<Image>().color = ConstData.HexToColor("606060FF");
        _StartNormalBtn.GetComponent<Image>().color = ConstData.HexToColor("606060FF");
        _GameModeBtn.GetComponent<Image>().color = ConstData.HexToColor("606060FF");
        skinNewText.GetComponent<Image>().color = ConstData.HexToColor("606060FF");
        HideOjb.SetActive(false);
    }

    public void ShowBtn()
    {
        // The new-mode badge is cleared only after the account records IsShowModeNew.
        if (GameAccountCahche.GetInstance().GameCacheInfo.IsShowModeNew && modeNewObj.activeSelf)
        {
            modeNewObj.SetActive(false);
        }
        _SkinBtn.GetComponent<Image>().color = Color.white;
        _SkinBtn.transform.Find("Video/Video").GetComponent<Image>().color = Color.white;
        _StartNormalBtn.GetComponent<Image>().color = Color.white;
        _GameModeBtn.GetComponent<Image>().color = Color.white;
        skinNewText.GetComponent<Image>().color = Color.white;
        HideOjb.SetActive(true);
    }

    /// <summary>
    /// One start button serves all modes; its sprite and its highlighted, disabled and pressed
    /// states follow CreateGame.GameMode.
    /// </summary>
    public void SetStartSkin()
    {
        switch (CreateGame.GameMode)
        {
            case ConstData.GameMode.Solo:
                _StartNormalBtn.GetComponent<Image>().sprite = (Resources.Load("UI/Btn_start1_classic_solo", typeof(Sprite)) as Sprite);
                // SpriteState is a struct, so the copy is edited and then assigned back to the
                // button.
                SpriteState spriteState = _StartNormalBtn.spriteState;
                spriteState.highlightedSprite = (Resources.Load("UI/Btn_start1_classic_solo", typeof(Sprite)) as Sprite);
                spriteState.disabledSprite = (Resources.Load("UI/Btn_start1_classic_solo", typeof(Sprite)) as Sprite);
                spriteState.pressedSprite = (Resources.Load("UI/Btn_start2_classic_solo", typeof(Sprite)) as Sprite);
                _StartNormalBtn.spriteState = spriteState;       
                break;
            case ConstData.GameMode.Normal:
                _StartNormalBtn.GetComponent<Image>().sprite = (Resources.Load("UI/Btn_start1_classic", typeof(Sprite)) as Sprite);
                SpriteState spriteState1 = _StartNormalBtn.spriteState;
                spriteState1.highlightedSprite = (Resources.Load("UI/Btn_start1_classic", typeof(Sprite)) as Sprite);
                spriteState1.disabledSprite = (Resources.Load("UI/Btn_start1_classic", typeof(Sprite)) as Sprite);
                spriteState1.pressedSprite = (Resources.Load("UI/Btn_start2_classic", typeof(Sprite)) as Sprite);
                _StartNormalBtn.spriteState = spriteState1;
                break;
            case ConstData.GameMode.Chicken:
                _StartNormalBtn.GetComponent<Image>().sprite = (Resources.Load("UI/Btn_start1_battle", typeof(Sprite)) as Sprite);
                SpriteState spriteState2 = _StartNormalBtn.spriteState;
                spriteState2.highlightedSprite = (Resources.Load("UI/Btn_start1_battle", typeof(Sprite)) as Sprite);
                spriteState2.disabledSprite = (Resources.Load("UI/Btn_start2_battle", typeof(Sprite)) as Sprite);
                spriteState2.pressedSprite = (Resources.Load("UI/Btn_start2_battle", typeof(Sprite)) as Sprite);
                _StartNormalBtn.spriteState = spriteState2;
                break;
        }
    }

    /// <summary>
    /// Shows the badge when the store reports a new unlock among model skins or tails; objStore
    /// must exist first.
    /// </summary>
    public void CheckNew()
    {
        if (objStore.GetNewUnlock(ConstData.SkinType.ModelSkin, false) || objStore.GetNewUnlock(ConstData.SkinType.Tail, false))
        {
            skinNewText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// With isRandom false the chosen skin's model is shown; with isRandom true only the Random
    /// placeholder is shown.
    /// </summary>
    void SetSkin(bool isRandom)
    {
        if (!isRandom)
        {
            SkinData data = GameCache.GetInstance().SkinData[GameAccountCahche.GetInstance().GameCacheInfo.CurSkin];
            if (Player.transform.Find("Character"))
            {
                // A model change records the new CurModelID and replaces the Character; a skin on
                // the same model keeps the existing one.
                if (data.Model != curModelID)
                {
                    GameAccountCahche.GetInstance().GameCacheInfo.CurModelID = data.Model;
                    Destroy(Player.transform.Find("Character").gameObject);
                    CreteRole(data.Model);
                }
            }
            else
            {
                CreteRole(GameAccountCahche.GetInstance().GameCacheInfo.CurModelID);
            }
            Player.transform.Find("Character").gameObject.SetActive(true);
            Player.transform.Find("Random").gameObject.SetActive(false);
            // The material swap is delayed to a coroutine that waits a frame before finding the
            // Character.
            StartCoroutine(ChangeSkin(data.Resource));
        }
        else
        {
            if (Player.transform.Find("Character"))
            {
                Player.transform.Find("Character").gameObject.SetActive(false);
            }
            Player.transform.Find("Random").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Object.Destroy takes effect at frame end, so after one frame the lookup finds the newly
    /// built Character rather than the one just destroyed.
    /// </summary>
    IEnumerator ChangeSkin(string path)
    {
        yield return null;
        Transform tr = Player.transform.Find("Character/" + ConstData.ModelSkin);
        if (tr)
        {
            // Renderer.materials returns a copy of the array, so the first slot is changed and the
            // array assigned back.
            Material[] arrayMats = tr.GetComponent<SkinnedMeshRenderer>().materials;
            if (arrayMats.Length > 0)
            {
                arrayMats[0] = Resources.Load(path, typeof(Material)) as Material;
                tr.GetComponent<SkinnedMeshRenderer>().materials = arrayMats;
            }
        }
        else
        {
            D.Log("预制体 " + transform.name + " 找到不到Skin节点");
        }
        // Records the applied skin so OnClickStart can tell whether the selection changed.
        OldSkin = GameAccountCahche.GetInstance().GameCacheInfo.CurSkin;
    }

    /// <summary>
    /// Instantiates the model prefab as the Character child at the Player origin. It removes the
    /// Rigidbody, the CapsuleCollider and the two child nodes named in ConstData from the preview
    /// copy.
    /// </summary>
    void CreteRole(int modelID)
    {
        curModelID = modelID;
        ModelData model = GameCache.GetInstance().ModelData[modelID];
        GameObject player = Instantiate(Resources.Load(model.Resouce)) as GameObject;
        player.name = "Character";
        player.transform.SetParent(Player.transform);
        player.transform.localPosition = Vector3.zero;
        player.transform.localRotation = Quaternion.Euler(Vector3.zero);
        player.transform.localScale = Vector3.one;
        Destroy(player.GetComponent<Rigidbody>());
        Destroy(player.GetComponent<CapsuleCollider>());
        Destroy(player.transform.Find(ConstData.LabelSign).gameObject);
        Destroy(player.transform.Find(ConstData.EatArea).gameObject);
    }

    void Update()
    {
        // An exact match with the first fixed code turns on MyDebug; any other text except the
        // second code turns it off and clears isAdmin.
        if (_PlayerName.text == "HAWK.IO.20180831")
        {
            MyDebug.isShow = true;
        }
        else if (_PlayerName.text.Length >= 16 && _PlayerName.text.Substring(0, 16) == "HAWK.IO.20180832")
        {
            // A name starting with the second fixed code adds every model skin and tail to the
            // owned lists once; isAdmin prevents this each frame.
            if (!isAdmin)
            {
                foreach (var item in GameCache.GetInstance().SkinData)
                {
                    if (item.Value.Type == (int)ConstData.SkinType.ModelSkin && !GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Contains(item.Key))
                    {
                        GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Add(item.Key);
                    }
                    else if (item.Value.Type == (int)ConstData.SkinType.Tail && !GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Contains(item.Key))
                    {
                        GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Add(item.Key);
                    }
                }
            }
            isAdmin = true;
        }
        else
        {
            MyDebug.isShow = false;
            isAdmin = false;
        }
        if (Input.GetMouseButton(0))
        {
            //通过次摄像机把鼠标位置转成世界坐标+设置最大距离
            Vector3 worldPos = UICamera.ScreenToWorldPoint(Input.mousePosition);
            //声明一个射线，原点是世界坐标点，方向是往前方穿透
            Ray ray = new Ray(worldPos, Vector3.forward);
            // Casts forward from the pointer's world point through the UI layer, up to 1000 units;
            // RotArea needs a collider on that layer to be hit.
            RaycastHit[] hits = Physics.RaycastAll(ray, 1000f, LayerMask.GetMask("UI"));
            bool isInUI = false;
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.gameObject == RotArea.gameObject)
                {
                    isInUI = true;
                }
            }
            if (isInUI)
            {
                OnClickRotArea();
            }
        } 
    }

    /// <summary>
    /// Turns the preview about its y axis by ten times the horizontal mouse delta; a delta of 0.5
    /// takes 5 degrees off y.
    /// </summary>
    void OnClickRotArea()
    {
        Vector3 rot = Player.transform.localRotation.eulerAngles;
        rot.y -= Input.GetAxis("Mouse X") * 10;
        Player.transform.localRotation = Quaternion.Euler(rot.x, rot.y, rot.z);
    }

    void OnClickADS()
    {
        SoundManage.GetInstance().PlayerSound(gameObject, "Click1");
        // The offer lists the noAds skins, with their count placed between two tip texts.
        // Confirming logs the click and starts the platform purchase on Android or iOS when the
        // SDK is on.
        MessageMgr.Instance.CreateMessageTextureUI(GameCache.GetInstance().TipsData[22].Desc, GameCache.GetInstance().TipsData[20].Desc + noAds.Count.ToString() + GameCache.GetInstance().TipsData[26].Desc,  noAds.ToArray(),true, () => {
            if (ConstData.IsUseSDK)
            {
                FirebaseEvent.ClickAds();
                if (Application.platform == RuntimePlatform.Android)
                {
                    Google_InApp_billing.Instatce.Pay("blockads1_0299", "0");
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    Apple_InApp.Instatce().Pay();
                }
            }
        });
    }
        
    void OnClickSetting()
    {
        if (ConstData.IsUseSDK)
        {
            FirebaseEvent.ClickSet();
        }
        SoundManage.GetInstance().PlayerSound(gameObject, "Click1");
        GameObject go =  Instantiate(Resources.Load("Prefab/UI_Setting")) as GameObject;
        if (go)
        {
            // The settings prefab shares this UI's parent; zero offsets stretch it to fill that
            // parent, and scale is reset to one.
            go.transform.SetParent(gameObject.transform.parent);
            go.GetComponent<RectTransform>().offsetMin = Vector2.zero ;
            go.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            go.transform.localScale = Vector3.one;
        }
    }

    void OnClickStart(ConstData.GameMode mode)
    {
        CreateGame.GameMode = mode;
        SoundManage.GetInstance().PlayerSound(gameObject, "Click1");
        // Random skin: with two or more skins it redraws until the pick differs from the current
        // skin and updates CurModelID to match.
        if (GameAccountCahche.GetInstance().GameCacheInfo.isRandomSkin)
        {
            // With zero or one owned skin, the draw keeps no check against the current skin.
            if (GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Count <= 1)
            {
                GameAccountCahche.GetInstance().GameCacheInfo.CurSkin = GameAccountCahche.GetInstance().GameCacheInfo.SkinList[Random.Range(0, GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Count)];
            }
            else
            {
                int curSkin = GameAccountCahche.GetInstance().GameCacheInfo.SkinList[Random.Range(0,GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Count)];
                while (curSkin == GameAccountCahche.GetInstance().GameCacheInfo.CurSkin)
                {
                    curSkin = GameAccountCahche.GetInstance().GameCacheInfo.SkinList[Random.Range(0, GameAccountCahche.GetInstance().GameCacheInfo.SkinList.Count)];
                }
                if (GameAccountCahche.GetInstance().GameCacheInfo.CurModelID != GameCache.GetInstance().SkinData[curSkin].Model)
                {
                    GameAccountCahche.GetInstance().GameCacheInfo.CurModelID = GameCache.GetInstance().SkinData[curSkin].Model;
                }
                GameAccountCahche.GetInstance().GameCacheInfo.CurSkin = curSkin;
            }
        }
     
        // Random tail follows the same rule as random skin: a different pick when two or more
        // tails are owned.
        if (GameAccountCahche.GetInstance().GameCacheInfo.isRandomTail)
        {

            if (GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Count <= 1)
            {
                GameAccountCahche.GetInstance().GameCacheInfo.CurTailEffect = GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList[Random.Range(0, GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Count)];
            }
            else
            {
                int curTail = GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList[Random.Range(0, GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Count)];
                while (curTail == GameAccountCahche.GetInstance().GameCacheInfo.CurTailEffect)
                {
                    curTail = GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList[Random.Range(0, GameAccountCahche.GetInstance().GameCacheInfo.TailEffectList.Count)];
                }
                GameAccountCahche.GetInstance().GameCacheInfo.CurTailEffect = curTail;
            }
        }

        // Compares with the skin last shown in the preview; a change has PlayerManage reset the
        // other players' skins.
        if (OldSkin != GameAccountCahche.GetInstance().GameCacheInfo.CurSkin)
        {
            PlayerManage.Instance.ResetOtherPlayerSkin();
        }
            
        // An empty name field keeps the previous name.
        GameAccountCahche.GetInstance().GameCacheInfo.Name = _PlayerName.text == string.Empty ? OldName : _PlayerName.text ;
        RandomMap();
    }

    /// <summary>
    /// Runs in the loaded match scene: Solo enters directly, Normal and Chicken create the other
    /// players first, and any other mode leaves the UI in place.
    /// </summary>
    void StartGame()
    {
        switch (CreateGame.GameMode)
        {
            case ConstData.GameMode.Solo:
                EnterMatch();
                break;
            case ConstData.GameMode.Normal:
                CreateGame.Instance.CreateOtherPlayer();
                EnterMatch();
                break;
            case ConstData.GameMode.Chicken:
                CreateGame.Instance.CreateOtherPlayer();
                EnterMatch();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Picks a map and loads its scene, and no map is chosen three times in a row. UseMapNum holds
    /// the consecutive picks per map, and MapData keys are expected to be 1..Count.
    /// </summary>
    private void RandomMap()
    {
        // On first use every map gets a count of zero.
        if(GameCache.GetInstance().UseMapNum.Count == 0)
        {
            foreach(var item in GameCache.GetInstance().MapData)
            {
                GameCache.GetInstance().UseMapNum.Add(item.Key,0);
            }
        }
        int curMap = Random.Range(1, GameCache.GetInstance().MapData.Count + 1);
        // A map already picked twice running is rejected: with counts {1:0, 2:2, 3:0} the draw
        // repeats until it gives 1 or 3.
        while (GameCache.GetInstance().UseMapNum[curMap] >= 2)
        {
            curMap = Random.Range(1, GameCache.GetInstance().MapData.Count + 1);
        }
  
        // The chosen map's count goes up by one and every other map resets to zero, so {2:1} after
        // another pick of 2 becomes {2:2}.
        for (int i = 1; i <=  GameCache.GetInstance().UseMapNum.Count; i++)
        {
            if(curMap == i)
            {
                GameCache.GetInstance().UseMapNum[i]++;
            }
            else
            {
                GameCache.GetInstance().UseMapNum[i] = 0 ;
            }
        }
        GameAccountCahche.GetInstance().GameCacheInfo.CurMapId = curMap ;
        LoadingUI.LoadScene("Game" + GameAccountCahche.GetInstance().GameCacheInfo.CurMapId.ToString()) ;
        // Set after the scene load is requested; Start reads it when this UI runs in the new
        // scene.
        GameCache.GetInstance().IntoGame = true;
    }

    void OnClickSkin()
    {
        if (ConstData.IsUseSDK)
        {
            FirebaseEvent.ClickSkin();
        }
        // Hides the menu and preview before showing the store; ShowStartUI restores them.
        HideStartUI();
        SoundManage.GetInstance().PlayerSound(gameObject, "Click1");
        if (objStore == null)
        {
            // Fallback for when Start's store has been destroyed or never created; SetParent with
            // false keeps the prefab's local layout.
            objStore = GameObject.Instantiate(Resources.Load("Prefab/UI_Store") as GameObject).GetComponent<ShopPanel>();
            objStore.transform.SetParent(gameObject.transform.parent, false);
        }
        objStore.gameObject.SetActive(true);
        objStore.Show();
        if(skinNewText.gameObject.activeSelf)
        {
            skinNewText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reports a changed, non-empty name, and puts back the old name if the field is empty. It
    /// saves the account, reveals the players and then destroys this UI, so nothing should run on
    /// it afterwards.
    /// </summary>
    void EnterMatch()
    {
        if(_PlayerName.text != OldName && _PlayerName.text != string.Empty)
        {
            if (ConstData.IsUseSDK)
            {
                FirebaseEvent.SetName(_PlayerName.text);
            }
        }
        if(_PlayerName.text == string.Empty)
        {
            _PlayerName.text = OldName;
        }
        // Takes the name from the account cache, which OnClickStart set before the scene load.
        PlayerManage.GetInstance().MainPlayer._CurName = GameAccountCahche.GetInstance().GameCacheInfo.Name;
        WaitingUI.CreateWaitingUI(WaitingUI.WaiteType.Start) ;
        GameAccountCahche.GetInstance().Save();
        if (ConstData.IsUseSDK)
        {
            FirebaseEvent.ClickStart();
        }
        CreateGame.Instance.ShowOrHideAllPlayer(true);
        ADSManage.GetInstance().RequestVideo();
        PlayerManage.Instance.DestoryRoboatTempNameUI();
        Destroy(gameObject);
    }

    /// <summary>
    /// Shows the menu and the preview again and reapplies the chosen or random skin.
    /// </summary>
    public void ShowStartUI(bool isRandom)
    {
        Other.SetActive(true);
        Player.SetActive(true);
        SetSkin(isRandom);
    }
        
    public void HideStartUI()
    {
        Other.SetActive(false);
        Player.SetActive(false);
    }

    /// <summary>
    /// Logs the screen size and returns true only for three exact portrait pixel sizes.
    /// </summary>
    private bool CheckIsLiuHai()
    {
        Debug.Log(Screen.height + "  " + Screen.width);
        if ((Screen.height == 2436 && Screen.width == 1125)
            || (Screen.height == 1792 && Screen.width == 828)
            || (Screen.height == 2688 && Screen.width == 1242))
        {
            return true;
        }
        return false;
    }
}
