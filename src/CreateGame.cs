/*
 * Builds and starts one game round. Awake sets the static Instance and runs Create, which draws a
 * start position unlike the previous round's, loads the map prefab, sets up the main player,
 * places camera and character from map data, plays music and hides all players. StartGame later
 * sets IsStartGame, whose setter snaps camera, player and light to the drawn StartPositionData,
 * then opens the UI for the static GameMode.
 */
using System;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class CreateGame : MonoBehaviour
{
    public static CreateGame Instance = null;
    /// <summary>
    /// Index drawn by the last Create; static so the next round can avoid repeating it, and -1
    /// before any draw.
    /// </summary>
    public static int OldPos = -1;
    // 游戏模式
    public static ConstData.GameMode GameMode = ConstData.GameMode.Normal;
    public bool isStartGame = false;
    public StartPositionData CurStartPosData = null;
    public GameObject Scenes;
    public int FoodTotale = 0;   // 总食物数
    public MapData CurMapData; // 当前地图     
    /// <summary>
    /// Setting true also runs SetPos, so StartGame's assignment moves camera, player and light;
    /// Create writes the field directly to reset it without moving anything.
    /// </summary>
    public bool IsStartGame
    {
        get
        {
            return isStartGame;
        }
        set
        {
            this.isStartGame = value;
            if (this.isStartGame)
            {
                this.SetPos();
            }
        }
    }
    void Awake()
    {
        Instance = this;

        Create();
    }

    public void Create()
    {
        this.isStartGame = false;
        this.CurMapData = GameCache.GetInstance().MapData[GameAccountCahche.GetInstance().GameCacheInfo.CurMapId];

        // 根据关卡加载随机初始位置
        int random = 0;
        bool redraw = true;
        // Redraws until the index differs from last round's: with three positions and OldPos 1 it
        // loops until 0 or 2; with one position it stops at once.
        while (redraw)
        {
            random = UnityEngine.Random.Range(0, this.CurMapData.GetPosList().Count);

            if (OldPos != random || this.CurMapData.GetPosList().Count <= 1)
            {
                redraw = false;
            }
        }
        OldPos = random;
        CurStartPosData = GameCache.GetInstance().StartPosData[CurMapData.GetPosList()[random]];

        // 加载地图
        this.Scenes = UnityEngine.Object.Instantiate(Resources.Load(CurMapData.MapPath) as GameObject);
        this.Scenes.AddComponent<PathMoveManage>();


        // 初始化主角man
        PlayerManage.GetInstance().InitMainPlayer();

        // 设置初始位置
        this.SetStartPos();

        // 播放背景音乐
        SoundManage.GetInstance().PlayMusic("BackGround_Game");
        
        //透明玩家
        ShowOrHideAllPlayer(false);

    }

    // 设置初始位置
    private void SetStartPos()
    {      
        // 获取摄像机起始位置,并设置摄像机初始位置
        Camera.main.transform.position = ConstData.Str2Vector3(GameCache.GetInstance().MapData[GameAccountCahche.GetInstance().GameCacheInfo.CurMapId].CameraStartP);
        // 设置摄像机角度
        Camera.main.transform.rotation = Quaternion.Euler(ConstData.Str2Vector3(GameCache.GetInstance().MapData[GameAccountCahche.GetInstance().GameCacheInfo.CurMapId].CameraStartR));


        // Camera and character placement here comes from MapData, not the drawn StartPositionData;
        // SetPos overrides it when the game starts.
        StartUI.instance.Player.transform.localScale = new Vector3(0.78f, 0.78f, 0.78f);
        // 设置角色初始位置
        StartUI.instance.Player.transform.position = ConstData.Str2Vector3(GameCache.GetInstance().MapData[GameAccountCahche.GetInstance().GameCacheInfo.CurMapId].CharacterStart);
    }

    // 显示地图
    public void ShowMap()
    {
        this.Scenes.SetActive(true);
    }

    // 生成怪物
    public void CreateOtherPlayer()
    {
        PlayerManage.GetInstance().InitOtherPlayer();
    }

    // 计算食物总数
    private void CalculateFoodTotale()
    {
        // 删除路过食物
        PathMoveManage.Instance.RemovePathFood();

        // GetComponentsInChildren skips inactive objects by default, so only active ModelInfo
        // components under the map are counted.
        this.FoodTotale = Scenes.GetComponentsInChildren<ModelInfo>().ToList().Count;
    }

    // 开始游戏
    public void StartGame()
    {
        IsStartGame = true;

        // A mode outside these three cases logs nothing and opens no UI, but the start sound still
        // plays.
        switch (GameMode)
        {
            case ConstData.GameMode.Solo:
                FirebaseEvent.FirebaseEvent_Solo_Start();

                this.CalculateFoodTotale();
                SoloGameUI.CreateSoloGameUI(this.FoodTotale);
                break;
            case ConstData.GameMode.Normal:
                FirebaseEvent.FirebaseEvent_Normal_Start();

                GameUI.CreateGameUI();
                break;
            case ConstData.GameMode.Chicken:
                FirebaseEvent.FirebaseEvent_Chicken_Start();
               
                ChickenGameUI.CreateGameChickenUI();
                break;
        }       

        SoundManage.GetInstance().PlayerSound(this.gameObject, "Start", false);
    }

    // 移动摄像机（向左移动）
    private void MoveCamera()
    {
        // Each leg lasts 100 seconds; its completion starts RightToLeft, which tweens back and
        // calls MoveCamera, so the swing repeats until paused.
        Camera.main.transform.DOMove(CurStartPosData.GetCamerMoveEndPos(), 100f, false).onComplete = () =>
        {
            this.RightToLeft();
        };
    }

    // 摄像机 右移至 左移
    private void RightToLeft()
    {
        Camera.main.transform.DOMove(CurStartPosData.GetCameraPosition(), 100f, false).onComplete = () =>
        {
            this.MoveCamera();
        };
    }

    // 设置位置
    public void SetPos()
    {
        // Pausing first stops a running swing tween from moving the camera away from the start
        // pose set below.
        Camera.main.transform.DOPause();

        Camera.main.transform.position = this.CurStartPosData.GetCameraPosition();
        Camera.main.transform.rotation = Quaternion.Euler(this.CurStartPosData.GetCameraRotation());

        PlayerManage.GetInstance().MainPlayer.transform.position = CurStartPosData.GetPlayerPosition();

        // GameObject.Find searches by name on every call; without an active object named
        // Directional Light it returns null and this line throws.
        GameObject.Find("Directional Light").transform.rotation = Quaternion.Euler(CurStartPosData.GetLightRotation());
    }

    // 设置 怪物、玩家 可见
    public void ShowOrHideAllPlayer(bool isShow)
    {
        Camera.main.gameObject.GetComponent<AudioListener>().enabled = isShow? false : true;

        PlayerManage.GetInstance().MainPlayer.gameObject.SetActive(isShow);
        for (int i = 0; i < PlayerManage.GetInstance().OtherPlayerList.Count; i++)
        {
            PlayerManage.GetInstance().OtherPlayerList[i].gameObject.SetActive(isShow);
        }
    }

}
