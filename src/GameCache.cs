/*
 * Loads the game's JSON config tables into id-keyed dictionaries and runs app-wide start-up work.
 * GameCache is a persistent singleton component. Its Awake restores the saved resolution, sets up
 * paths, registers every table in Init and starts loading. Tables missing from the download read
 * path are read from StreamingAssets by a coroutine. Once that finishes, the rest go to
 * LoadSystemFile's background thread. Each loaded table bumps LoadSystemFile.Index, so
 * IsFinshLoadConfig can compare it with the table count. GameCacheInfo holds the saved player
 * state and gift and unlock bookkeeping, and TimeControler runs a once-a-second countdown with
 * formatted text.
 */
using System;
using HS;
using LitJson;
using UnityEngine;
using Random = System.Random;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using Firebase;
using Firebase.Analytics;

/**
 * \brief		
 * GameCache类，全局游戏缓存类，用于游戏配置文件和游戏存档的加载。
 * 被其他类所使用(Base)，将游戏静态数据进行加载写入，将变动数据写入文件。用于管理游戏内的数据
 */
public class GameCache : MonoBehaviour {
    public const string _Archive = "Archive.data";
    public const string _Language = "CN";
    public bool isAppleRestoreSuccess;
    public int Reward;
    public bool IsDoubleReward = false;
    public bool IsFinishVideo = false;
    public bool IsGameOverDoubleClickUI;
    public bool IsReviveAdsFinished = false;
    public int currIdx;
    /// <summary>
    /// 表是否已经被加载过了
    /// </summary>
    public bool IntoGame=false;
    /// <summary>
    /// Describes one config table to load: the JSON file, the dictionary its rows go into, and the
    /// row class to build through reflection.
    /// </summary>
    public struct LocalDataInitItem {
        public string url;
        public IDictionary handle;
        public Type type;
        /// <summary>
        /// The ".json" suffix is added here, so callers pass the path without an extension. For
        /// example, "LocalData/Config/Tips" becomes "LocalData/Config/Tips.json".
        /// </summary>
        public LocalDataInitItem(string _url, IDictionary _handle, Type _type) {
            url = _url + ".json";
            handle = _handle;
            type = _type;
        }
    }

    /// <summary>
    /// 倍数
    /// </summary>
    public int MultipleTimes = 1;

    /// <summary>
    /// Each table dictionary is keyed by the row's "id" column and filled by
    /// ReadStreamingAssetsFile or LoadSystemFile. The public getters below hand out these same
    /// instances rather than copies.
    /// </summary>
    private Dictionary<int, ModelData> _ModelData = new Dictionary<int, ModelData>();
    private Dictionary<int, BotAIData> _BotAIdData = new Dictionary<int, BotAIData>();
    private Dictionary<int, ContinueAwardsData> _ContinueAwardsData = new Dictionary<int, ContinueAwardsData>();

    private Dictionary<int, GradeData> _GradeData = new Dictionary<int, GradeData>();
    private Dictionary<int, ExpData> _ExpData = new Dictionary<int, ExpData>();
    private Dictionary<int, MapData> _MapData = new Dictionary<int, MapData>();
    private Dictionary<int, NameData> _NameData = new Dictionary<int, NameData>();
    private Dictionary<int, NameColorData> _NameColorData = new Dictionary<int, NameColorData>();
    private Dictionary<int, RoleData> _RoleData = new Dictionary<int, RoleData>();
    private Dictionary<int, SkinData> _SkinData = new Dictionary<int, SkinData>();
    private Dictionary<int, RankData> _RankData = new Dictionary<int, RankData>();
    private Dictionary<int, StartPositionData> _StartPosData = new Dictionary<int, StartPositionData>();
    private Dictionary<int, FoodPathData> _FoodPathDataData = new Dictionary<int, FoodPathData>();
    private Dictionary<int, SpecialAwardsData> _SpecialAwardsData = new Dictionary<int, SpecialAwardsData>();

    private Dictionary<int, TipsData> _TipsData = new Dictionary<int, TipsData>();

    private Dictionary<int, SoloAwardsData> _SoloAwardsData = new Dictionary<int, SoloAwardsData>();

    // 将本地数据分开初始化到内存中
    List<LocalDataInitItem> localData = new List<LocalDataInitItem>();
    /// <summary>
    /// Set in Init to the number of registered tables, so loading is complete when
    /// LoadSystemFile.Index reaches it.
    /// </summary>
    public int maxIdx=1;
	public Dictionary<int, int> UseMapNum = new Dictionary<int, int>();

    public Dictionary<int, ModelData> ModelData {
        get { return _ModelData; }
    }

    public Dictionary<int, BotAIData> BotAIData {
        get { return _BotAIdData; }
    }
    public Dictionary<int, ContinueAwardsData> ContinueAwardsData {
        get { return _ContinueAwardsData; }
    }

    public Dictionary<int, GradeData> GradeData {
        get { return _GradeData; }
    }

    public Dictionary<int, ExpData> ExpData {
        get { return _ExpData; }
    }

    public Dictionary<int, MapData> MapData {
        get { return _MapData; }
    }

    public Dictionary<int, NameData> NameData {
        get { return _NameData; }
    }

    public Dictionary<int, NameColorData> NameColorData {
        get { return _NameColorData; }
    }

    public Dictionary<int, RoleData> RoleData {
        get { return _RoleData; }
    }

    public Dictionary<int, SkinData> SkinData {
        get { return _SkinData; }
    }

    public Dictionary<int, RankData> RankData {
        get { return _RankData; }
    }

    public Dictionary<int, StartPositionData> StartPosData {
        get { return _StartPosData; }
    }

    public Dictionary<int, FoodPathData> FoodPathData {
        get { return _FoodPathDataData; }
    }

    public Dictionary<int, SpecialAwardsData> SpecialAwardsData {
        get { return _SpecialAwardsData; }
    }

    public Dictionary<int, TipsData> TipsData {
        get { return _TipsData; }
    }

    public Dictionary<int, SoloAwardsData> SoloAwardsData {
        get { return _SoloAwardsData; }
    }

    /// <summary>
    /// 调试日志
    /// </summary>
    public string output = string.Empty;
    public string stack = string.Empty;

    // Get GameCache instance
    private static GameCache S_Instance = null;
	/// <summary>
	/// AddComponent runs the new component's Awake immediately, so the first call here also
	/// registers and starts loading all tables. The object is named "S_GameCache", the name later
	/// handed to AppLovin.SetUnityAdListener in Start.
	/// </summary>
	public static GameCache GetInstance() {
		if(S_Instance == null) {
			GameObject obj = new GameObject("S_GameCache");
            S_Instance = obj.AddComponent<GameCache>();
            DontDestroyOnLoad(obj);
		}
		return S_Instance;
	}

    /// <summary>
    /// 加载本地数据
    /// </summary>
    private void Load_LocalData() {
        // A file already present under this read path takes precedence over the copy in
        // StreamingAssets.
        string root = Base.DownLoadReadPath(string.Empty, false);
        List<LocalDataInitItem> streamAssets = new List<LocalDataInitItem>();
        List<LocalDataInitItem> localFile = null;
        foreach (var item in localData) {
            string path = root + "/" + item.url;
            if (!File.Exists(path)) {
                streamAssets.Add(item);
            } else {
                if (localFile == null) {
                    localFile = new List<LocalDataInitItem>();
                }
                localFile.Add(item);
            }
        }
        // The download-path files are handed to the thread only from the coroutine's completion
        // callback. All StreamingAssets tables therefore finish before any of them start.
        // localFile stays null when no file was found, and then nothing is started.
        StartCoroutine(ReadStreamingAssetsFile(streamAssets, () => {
            if (localFile != null) {
                LoadSystemFile.GetInstance().Load(localFile);
            }
        }));
    }

    /// <summary>
    /// Reads each table from StreamingAssets one file per frame and fills its dictionary. It calls
    /// action once all files are done, including any that failed.
    /// </summary>
    private IEnumerator ReadStreamingAssetsFile(List<LocalDataInitItem> files, Action action) {
        foreach (LocalDataInitItem item in files) {
            string fileName = item.url;
            IDictionary handle = item.handle;

            string path = Base.GetStreamingAssetsFullPath(fileName);
            // WWW is used instead of File because StreamingAssets may sit inside the app package
            // on some platforms, where plain file reads cannot reach it.
            WWW www = new WWW(path);
            yield return www;
            string json;
            try {
                json = www.text;
                JsonData jsonData = JsonMapper.ToObject(json);
                // The file must be a JSON array. Each element becomes one new instance of
                // item.type, so the row class needs a public parameterless constructor.
                for (int i = 0, l = jsonData.Count; i != l; i++) {
                    object newObj = Activator.CreateInstance(item.type);
                    JsonData data = jsonData[i];
                    var keys = data.Keys;
                    foreach (string key in keys) {
                        // Keys are matched to public instance properties after trimming, not to
                        // fields. Keys with no matching property are ignored.
                        var property = newObj.GetType().GetProperty(key.Trim(),
                            System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                        if (property == null) continue;
                        // A value that fails to convert is logged and the property keeps its
                        // default, while the rest of the row still loads.
                        try {
                            property.SetValue(newObj, Base.ParseJsonValue(property.PropertyType, data[key]), null);
                        }
                        catch (Exception e) {
                            D.Log("exception : " + e);
                            D.LogError("数据表 " + item.type + " 数据类型错误，字段名字为 : " + property.Name + ",字段值为：" + data[key] + ",应该是这种类型：" + property.PropertyType);

                        }

                    }
                    // Every row must have an "id" column. Dictionary.Add throws on a repeated id,
                    // which jumps to the catch below and drops the rest of that table.
                    int id = Convert.ToInt32(data["id"].ToString());
                    handle.Add(id, newObj);
                }
                www.Dispose();
                // Index is advanced only when the whole table parsed, so one failed table keeps
                // IsFinshLoadConfig false.
                LoadSystemFile.GetInstance().Index++;
                D.Log("加载本地数据 [ " + fileName + " ] 完成");
            }
            catch (Exception ex) {
                www.Dispose();
                D.Log("数据表[" + fileName + "]id未小写或不包含该字段");
                D.LogError(path + "\t" + ex.ToString());
            }
        }
        action();
    }

    /// <summary>
    /// Compares the tables loaded so far with maxIdx. For example, with the 16 tables registered in
    /// Init it is true only once Index is 16.
    /// </summary>
    public bool IsFinshLoadConfig()
    {
        currIdx = LoadSystemFile.GetInstance().Index;
        return currIdx == maxIdx;
    }
    private void Awake()
    {
        // If the saved width differs from the current screen, the saved width and height are
        // applied full screen and ShowFPS is told the ratio changed.
        if (GameAccountCahche.GetInstance().GameCacheInfo.width != Screen.width)
        {
            ShowFPS.IsChangeRatio = true;
            Screen.SetResolution(GameAccountCahche.GetInstance().GameCacheInfo.width, GameAccountCahche.GetInstance().GameCacheInfo.height, true);
        }
        Application.targetFrameRate = 50;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // The instance is set here as well as in GetInstance, so a GameCache placed in a scene
        // also becomes the singleton.
        S_Instance = this;
        // Paths are initialised before Init, because Init's loading builds its file paths through
        // Base.
        Base.InitPath();
        Init();
        GameAccountCahche.GetInstance();
        // Routes every Unity log message through HandleLog so it reaches the MyDebug display.
        Application.RegisterLogCallback(HandleLog);//如果想获取所有Debug.Log打印的信息则用这个
        gameObject.AddComponent<MyDebug>();
        gameObject.AddComponent<MessageMgr>();
    }
    /// <summary>
    /// Keeps the latest message and stack trace in output and stack. It wraps them in a rich-text
    /// color tag chosen by log type before passing them to MyDebug.Add.
    /// </summary>
    private void HandleLog(string logString,string stackTrace, LogType type)
    {
        output = logString;
        stack = stackTrace;
        if (type == LogType.Error)
        {
            output = "<color=#A90404FF>" + output + "</color>";
            stack = "<color=#A90404FF>" + stack + "</color>";
        }
        else if (type == LogType.Warning)
        {
            output = "<color=#FFD800FF>" + output + "</color>";
            stack = "<color=#FFD800FF>" + stack + "</color>";
        }
        else
        {
            output = "<color=#FFFFFFFF>" + output + "</color>";
            stack = "<color=#FFD800FF>" + stack + "</color>";
        }
        MyDebug.Add(output, stack);
    }
    /// <summary>
    /// CheckOnline is added before the SDK check, so it exists even when SDKs are disabled.
    /// </summary>
    void Start()
    {
        gameObject.AddComponent<CheckOnline>();
        if (!ConstData.IsUseSDK) return;

        // In the Windows editor the SDK flag is switched off for the rest of the session. The
        // editor check below already skips SDK setup there, as it does in the macOS editor.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {

            ConstData.IsUseSDK = false;

        }
        if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
        {
            // Initialize AppsFlyer's SDK. Insert your AppsFlyer Developer Key and Apple App ID.
            AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
            AppsFlyer.setIsDebug(ConstData.IsDebug);
            AppsFlyer.setAppID("YOUR_APP_ID");

            // The second argument matches the name of the empty InitFinishAppsFlyer method on this
            // object.
            AppsFlyer.init(
    SystemInfo.deviceUniqueIdentifier,
    "InitFinishAppsFlyer");

            Google_InApp_billing.Instatce.Init();

            // The dependency check completes asynchronously, and its result is only logged.
            // Nothing below waits for it.
            Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                var dependencyStatus = task.Result;
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    Debug.Log("Google Play 服务版本符合 Firebase Unity SDK 的要求");
                }
                else
                {
                    Debug.LogError(System.String.Format(
                      "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                }
            });
            gameObject.AddComponent<AppLovinEvent>();
            AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");

            AppLovin.InitializeSdk();
            // The listener name matches the GameObject created by GetInstance.
            AppLovin.SetUnityAdListener("S_GameCache");
            AppLovin.SetRewardedVideoUsername(SystemInfo.deviceUniqueIdentifier);
            gameObject.AddComponent<ADSManage>();
        }
    }
    /// <summary>
    /// The saved state is written whenever the app is paused. On resume, the early return is the
    /// only step, so resuming has no effect.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            if (!ConstData.IsUseSDK) { return; }
        }
        else
        {
            GameAccountCahche.GetInstance().Save();
        }
    }
    void InitFinishAppsFlyer(string initState)
    {

    }
    /// <summary>
    /// Calls to this method are removed by the compiler unless UNITY_EDITOR is defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void LogEnable()
    {
        D.EnableLog = false;
    }

    /// <summary>
    /// 初始化表数据
    /// </summary>
    public void Init() {
        // Keeps the cache and its loaded tables alive across scene loads.
        DontDestroyOnLoad(gameObject);
        // currIdx is reset here and updated by IsFinshLoadConfig.
        currIdx = 0;
        localData.Add(new LocalDataInitItem("LocalData/Config/Tips", _TipsData, typeof(TipsData)));
        localData.Add(new LocalDataInitItem("LocalData/Config/Model", _ModelData, typeof(ModelData)));
        localData.Add(new LocalDataInitItem("LocalData/Config/ContinueAwards", _ContinueAwardsData, typeof(ContinueAwardsData)));
        localData.Add(new LocalDataInitItem("LocalData/Config/BotAi", _BotAIdData, typeof(BotAIData)));
        localData.Add(new LocalDataInitItem("LocalData/Config/Grade", _GradeData, typeof(GradeData)));
        localData.Add(new LocalDataInitItem("LocalData/Config/Exp", _ExpData, typeof(ExpData)));
        localData.Add(new LocalDataInitItem("LocalData/Config/Map", _MapData, typeof(MapData)));
        localData.Add(new LocalDataInitItem("LocalData/Config/Name", _NameData, typeof(NameData)));
        localData.Add(new LocalDataInitItem("LocalData/Config/NameColor", _NameColorData, typeof(NameColorData)));
        localData.Add(new LocalDataInitItem("LocalData/Config/Role", _RoleData, typeof(RoleData)));
        localData.Add(new LocalDataInitItem("LocalData/Config/Skin", _SkinData, typeof(SkinData)));
        localData.Add(new LocalDataInitItem("LocalData/Config/Rank", _RankData, typeof(RankData)));
        localData.Add(new LocalDataInitItem("LocalData/Config/StartPosition", _StartPosData, typeof(StartPositionData)));
        localData.Add(new LocalDataInitItem("LocalData/Config/FoodPath", _FoodPathDataData, typeof(FoodPathData)));
        localData.Add(new LocalDataInitItem("LocalData/Config/SpecialAwards", _SpecialAwardsData, typeof(SpecialAwardsData)));
        localData.Add(new LocalDataInitItem("LocalData/Config/SoloAwards", _SoloAwardsData, typeof(SoloAwardsData)));
        // The registration order above sets the load order within each source.
        maxIdx = localData.Count;
        Load_LocalData();
    }

    void Update() {
        // Forces a collection every 50th frame, which is about once a second at the 50 fps target
        // set in Awake.
        if(Time.frameCount%50==0)
        GC.Collect();
        // During a match, Escape is ignored. Outside a match, or with no CreateGame at all, Escape
        // opens the exit dialog unless one is already open.
        if (CreateGame.Instance)
        {
            if (Input.GetKeyDown(KeyCode.Escape) && (!CreateGame.Instance.IsStartGame&&!ExitUI.Instance))
            {
               
                    ExitUI.CreateExitUI();
                
            }
        } else if (Input.GetKeyDown(KeyCode.Escape)&&!ExitUI.Instance) ExitUI.CreateExitUI();
    }
    private void OnDestroy()
    {
    }
}
#region Data Class GameCacheInfo
/// <summary>
/// 游戏中需要存档的数据
/// </summary>
public class GameCacheInfo {
    public string Name = "Player";
    public int CurGrading = 1;
    public int CurGradingExp = 0;
    public int CurModelID = 2001;
    public int CurSkin = 2;
    /// <summary>
    /// The gold and achievement counters start at -1 rather than 0 in a new save.
    /// </summary>
    public int CurGold = -1;
    public int CurAchievement = -1;
    public int CurMouthEffect;
    public int CurTailEffect;
    public bool IsOpenSound = true;
    public bool IsOpenMusic = true;
    /// <summary>
    /// These lists hold ids of unlocked items. UnLockGiftList gets gift skin ids and unlocked
    /// effect ids from CurGiftInfoOver and CheckNewUnlockEffect.
    /// </summary>
    public List<int> ModelList = new List<int>();
    public List<int> SkinList = new List<int>();
    public List<int> MouthEffectList = new List<int>();
    public List<int> TailEffectList = new List<int>();
    public List<int> UnLockGiftList = new List<int>();
    public List<TimeUnlockMapInfo> TimeUnlockMapList = new List<TimeUnlockMapInfo>();
    public List<TimeUnlockEffect> TimeUnlockEffectList = new List<TimeUnlockEffect>();

    public int watchVideoIndex;
    public int watchVideoNum;

    public bool isHaveWatchAdsGift = true;

    public int CurMapId = 1;
    /// <summary>
    /// A new save can use map 1 and starts on it.
    /// </summary>
    public List<int> CanUseMapList = new List<int>() { 1 };
    public bool IsShowADS = true;

    public GiftInfo CurGiftInfo;
    public bool IsFindGift = true;

    public int winCount;
    public int killPlayerCount;
    public int grossPts;
    public bool isWin;
    public double maxSoloScore;
    public bool isRandomSkin;
    public bool isRandomTail;
    public bool IsShowTips = false;
    /// <summary>
    /// Captured when the object is constructed. A fresh save therefore matches the current screen,
    /// and GameCache.Awake then leaves the resolution unchanged.
    /// </summary>
    public int width = Screen.width;
    public int height = Screen.height;
    public bool IsShowModeNew;
    /// <summary>
    /// 用来保存下一个是要开启gift
    /// </summary>
    /// 
    public void CurGiftInfoTime(string strTime)
    {
        CurGiftInfo.LastNum = GameObject.Find("GiftObj").GetComponent<TimeControler>().fixedTime;
        if (ActivityUI.Instance)
        {
            ActivityUI.Instance.ShowTime(strTime);
        }
    }
    /// <summary>
    /// Completes the current gift and advances to the next one. The next gift's id is GrifID + 1;
    /// for example, after gift 3 it looks up SpecialAwardsData[4].
    /// </summary>
    public void CurGiftInfoOver()
    {
        if (CurGiftInfo == null) return;
        CurGiftInfo.LastNum = 0;
		CurGiftInfo.OldSkinID = CurGiftInfo.SkinID;
        UnLockGiftList.Add(CurGiftInfo.SkinID);
        int index = CurGiftInfo.GrifID + 1;
		// IsShowTips stays true only when no start screen is open. If StartUI is present, the
		// notice is shown at once instead.
		IsShowTips = true;
        if (StartUI.instance)
        {
            IsShowTips = false;
            StartUI.instance.skinNewText.SetActive(true);
            // The message needs TipsData entries 15 and 16 to exist, otherwise the lookup throws.
            MessageMgr.Instance.CreateMessageTextureUI(GameCache.GetInstance().TipsData[15].Desc,
                GameCache.GetInstance().TipsData[16].Desc, new[] { CurGiftInfo.OldSkinID },false,null);
        }
        if (GameCache.GetInstance().SpecialAwardsData.ContainsKey(index))
        {
			CurGiftInfo.Init(GameCache.GetInstance().SpecialAwardsData[index]);

            // The countdown panel is re-shown only for gifts of the CountDown type.
            if (StartUI.instance&&GameAccountCahche.GetInstance().GameCacheInfo.CurGiftInfo.Type == GameCacheInfo.GiftInfo.UnLockType.CountDown)
            {
                
                StartUI.instance.TimeGift.SetActive(true);
                StartUI.instance.TimeGift.GetComponent<ActivityUI>().Init();
            }      
        }
        else
        {
            // With no next gift configured, gifts stop. IsFindGift is set false and the timed-gift
            // panel is hidden.
            CurGiftInfo = null;
            IsFindGift = false;
            if (StartUI.instance)
            {
                StartUI.instance.TimeGift.SetActive(false);
            }
        }
    }
    /// <summary>
    /// A linear search by id. Map and effect ids are not required to be unique, and the first match
    /// wins.
    /// </summary>
    public bool IsHaveTimeUnlockMap(int id)
    {
        foreach (var info in TimeUnlockMapList)
        {
            if (info.id == id)
            {
                return true;
            }
        }
        return false;
    }
    public TimeUnlockMapInfo GetTimeUnlockMapInfo(int id)
    {
        foreach (var info in TimeUnlockMapList)
        {
            if (info.id == id)
            {
                return info;
            }
        }
        return null;
    }
    public bool IsHaveTimeUnlockEffect(int id)
    {
        foreach (var info in TimeUnlockEffectList)
        {
            if (info.id == id)
            {
                return true;
            }
        }
        return false;
    }
    public TimeUnlockEffect GetTimeUnlockEffectInfo(int id)
    {
        foreach (var info in TimeUnlockEffectList)
        {
            if (info.id == id)
            {
                return info;
            }
        }
        return null;
    }
    /// <summary>
    /// Moves effects whose ad-watch count reached zero or below into UnLockGiftList and drops them
    /// from TimeUnlockEffectList. Removal runs in a separate loop over UnLockGiftList, because
    /// removing from TimeUnlockEffectList while enumerating it would throw.
    /// </summary>
    public void CheckNewUnlockEffect()
    {
        foreach (var info in TimeUnlockEffectList)
        {
            if (info.needWatchAdsCount <= 0)
            {
                UnLockGiftList.Add(info.id);
            }
        }
        foreach (var id in UnLockGiftList)
        {
            if (IsHaveTimeUnlockEffect(id))
            {
                TimeUnlockEffectList.Remove(GetTimeUnlockEffectInfo(id));
            }
        }
    }
    public class TimeUnlockMapInfo
    {
        public int id;
        public DateTime finishTime;
    }
    public class TimeUnlockEffect
    {
        public int id;
        public int needWatchAdsCount;
    }
    public class GiftInfo
    {
        /// <summary>
        /// Cast from SpecialAwardsData.OpenCondition. A value other than 1 or 2 gives an unnamed
        /// enum value.
        /// </summary>
        public enum UnLockType
        {
            CountDown = 1,
            ADVideo = 2,
        }
        public UnLockType Type;
        /// <summary>
        /// The remaining time in seconds.
        /// </summary>
        public double LastNum;
        public int GrifID;
        public int SkinID;
		public int OldSkinID = -1;
        public DateTime FinishTime;
        /// <summary>
        /// Starts a gift from its table row. FinishTime is the current UTC time plus the row's Time
        /// in seconds; for example, Time 600 gives a finish ten minutes from now.
        /// </summary>
        public void Init(SpecialAwardsData sad)
        {
            LastNum = sad.Time;
            GrifID = sad.id;
            SkinID = sad.AwardsID;
            Type = (UnLockType)sad.OpenCondition;
            FinishTime = DateTime.UtcNow.AddSeconds(LastNum);
        }
    }
}
#endregion
/// <summary>
/// Loads tables from the download read path on a background thread and counts finished tables in
/// Index. GameCache.IsFinshLoadConfig reads that count.
/// </summary>
public class LoadSystemFile : HS.Base.HS_SingletonGameObject<LoadSystemFile> {

    private System.Threading.Thread _Thread;
    private string _RootPath = string.Empty;


    public int Index {
        get;
        set;
    }

    /// <summary>
    /// _Thread is never cleared, so Load can start only once per instance. A second call throws
    /// even after the first thread has finished.
    /// </summary>
    public void Load(IEnumerable files) {
        if (_Thread != null) {
            throw new Exception("已经在加载其他文件了");
        }
        _RootPath = Base.DownLoadReadPath(_RootPath, false);
        _Thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(Load));
        _Thread.Start(files);
    }

    /// <summary>
    /// Thread body. Unlike the coroutine, a repeated id is logged and skipped here instead of
    /// dropping the table. A read or "id" parse exception is not caught, so it ends the thread and
    /// later files are not loaded.
    /// </summary>
    private void Load(object files) {
        IEnumerable items = (IEnumerable)files;
        foreach (object entry in items) {
            GameCache.LocalDataInitItem item = (GameCache.LocalDataInitItem)entry;
            // item.url is appended with no separator, so the loader depends on the separator that
            // DownLoadReadPath returns.
            string path = _RootPath + item.url;
            D.Log(path);
            string json = File.ReadAllText(path);
            JsonData jsonData = JsonMapper.ToObject(json);
            for (int i = 0, l = jsonData.Count; i < l; i++) {
                object newObj = Activator.CreateInstance(item.type);
                JsonData data = jsonData[i];
                var keys = data.Keys;
                foreach (string key in keys) {
                    var property = newObj.GetType().GetProperty(key.Trim(), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                    if (property == null) continue;
                    try {
                        property.SetValue(newObj, ParseJsonValue(property.PropertyType, data[key]), null);
                    }
                    catch (Exception e) {
                        D.Log("exception : " + e);
                        D.LogError("数据表 " + item.type + " 数据类型错误，字段名字为 : " + property.Name + ",字段值为：" + data[key] + ",应该是这种类型：" + property.PropertyType);
                    }
                }
                int id = Convert.ToInt32(data["id"].ToString().Trim());
                if (!item.handle.Contains(id)) {
                    item.handle.Add(id, newObj);
                }
                else {
                    D.Log("重复的key: "+ id);
                }
               
            }
            // Index is incremented once per file, counting on from the StreamingAssets tables
            // loaded before this thread started.
            ++Index;
        }
        D.Log("加载完成");
    }


    /// <summary>
    /// Converts a JSON cell for the property types the tables use. Any other type yields null.
    /// </summary>
    private object ParseJsonValue(Type type, JsonData data) {
        if (type == typeof(string)) {
            return data.ToString();
        }
        else if (type == typeof(int)) {
            return Int32.Parse(data.ToString());
        }
        else if (type == typeof(float)) {
            return float.Parse(data.ToString());
        }
        else if (type == typeof(List<int>)) {
            string content = data.ToString();
            // In list columns, "0" means an empty list. Otherwise values are split on '|'; for
            // example, "3|5|7" becomes [3, 5, 7].
            if (content == "0") {
                return new List<int>();
            }
            string[] array = data.ToString().Split('|');
            List<int> resutl = new List<int>();
            foreach (string item in array) {
                resutl.Add(Convert.ToInt32(item));
            }
            return resutl;
        }
        else if (type == typeof(List<string>)) {
            if (data.ToString() == "0") {
                return new List<string>();
            }
            string[] array = data.ToString().Split('|');
            List<string> resutl = new List<string>();
            foreach (string item in array) {
                resutl.Add(item);
            }
            return resutl;
        }
        return null;
    }
}
#region Custom Attribute SkipType
namespace Sollazo.Skip {
    /// <summary>
    /// Marker attributes with no members. SkipRename is applied to the other three.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event)]
    public class SkipRenameAttribute : Attribute { }
    [SkipRename]
    public class SkipAllAttribute : Attribute { }
    [SkipRename]
    public class SkipFakeMethodAttribute : Attribute { }
    [SkipRename]
    public class SkipStringEncryptionAttribute : Attribute { }
}
#endregion
/// <summary>
/// A once-a-second countdown that reports formatted text through myTimeHandle and calls
/// myTimeIsOverHandle when it reaches zero.
/// </summary>
public class TimeControler : MonoBehaviour {
    public delegate void TimeHandle(string str);
    public delegate void TimeIsOverHandle();

    public bool IsShowHour=true;
    public int fixedTime;
    
    public string showTime;
    public TimeHandle myTimeHandle;
    public TimeIsOverHandle myTimeIsOverHandle;
    
    /// <summary>
    /// The first tick runs immediately, so the display starts one second below timeCD. For example,
    /// StartTiming(60) first shows "00:00:59".
    /// </summary>
    public void StartTiming(int timeCD)
    {
        fixedTime = timeCD;
        InvokeRepeating("CountDown", 0f, 1f);
    }
    
    /// <summary>
    /// Once fixedTime reaches 0, the next tick calls the over handler and cancels the repetition.
    /// Both handlers are cleared only if an over handler was set.
    /// </summary>
    public void CountDown() {
        if (fixedTime <= 0) {
            if (myTimeIsOverHandle != null)
            {
                myTimeIsOverHandle();
                myTimeHandle = null;
                myTimeIsOverHandle = null;
            }
            CancelInvoke("CountDown");
            return;
        }
            fixedTime--;
            showTime = TimeFormat();
            if (myTimeHandle != null)
            {
                myTimeHandle(showTime);
            }
        
    }
    /// <summary>
    /// Formats fixedTime as HH:MM:SS, or MM:SS when IsShowHour is false. For example, 3725 splits
    /// into 1 hour, (3725 - 3600) / 60 = 2 minutes and 5 seconds, giving "01:02:05". Without hours
    /// that value shows as "02:05", and the hour is dropped rather than folded into the minutes.
    /// </summary>
    public string TimeFormat()
    {
        if (fixedTime <= 0)
        {
            return IsShowHour ? "00:00:00":"00:00";
        }

        string result = string.Empty;
        int fixedHour = fixedTime / 3600;
        if (IsShowHour)
        {
            if (fixedHour < 10)
                result += "0";
            result += fixedHour+":";
        }

        int fixedMin = ( fixedTime - (fixedHour * 3600) )/ 60;
        if (fixedMin < 10)
            result += "0";
        result += fixedMin+":";

        int fixedSec = fixedTime - (fixedHour * 3600) - fixedMin * 60;
        if (fixedSec < 10)
            result += "0";
        result += fixedSec;
        return result;
    }


}
public class CheckOnline : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance. GameCache.Start adds one
    /// to the cache object.
    /// </summary>
    public static CheckOnline Instance;
    GameObject offlineObj;
    public bool isOnline = true;
    private float timer = 5f;
    private float maxTime = 5f;
    public bool isStopMove;
    void Awake()
    {
        Instance = this;
    }
    void Update()
    {
      
    }
    
}
