/*
 * Owns the match's players: the main player, the spawned bots, their name colours and a respawn
 * queue. InitOtherPlayer spawns bots from per-AI-type counts taken from the grade or map data,
 * each with a distinct colour and a random model. BotPlayDead deactivates a dead player, routes
 * the main player into the death or revive UI for the current mode, and queues a Timer entry.
 * While the game runs, Update advances every queued entry and hands those past switchTime to
 * BotActivate. BotActivate respawns bots outside Chicken mode, and the main player with three
 * seconds of invincibility.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
public class PlayerManage : MonoBehaviour
{
    /// <summary>
    /// Creates a PlayerManage object when none exists. Awake also assigns Instance, so the last
    /// PlayerManage to wake becomes the instance.
    /// </summary>
    public static PlayerManage GetInstance()
    {
        if (Instance == null)
        {
            var temp = new GameObject("PlayerManage");
            Instance = temp.AddComponent<PlayerManage>();
        }

        return Instance;
    }

    public static PlayerManage Instance;

    public Player MainPlayer;
    public List<BasePlayer> OtherPlayerList = new List<BasePlayer>();
    private List<Color> nameColors;
    public List<Timer> eatOffObj = new List<Timer>();
    public int switchTime = 5;
    public float timer;

    private void Awake()
    {
        Instance = this;
        // Colours are stored in the dictionary's value order; InitOtherPlayer treats index i here
        // as NameColorData key i + 1.
        nameColors = new List<Color>(GameCache.GetInstance().NameColorData.Count);
        foreach (var item in GameCache.GetInstance().NameColorData.Values)
        {
            nameColors.Add(ConstData.HexToColor(item.NameColor));
        }
    }

    private void Update()
    {
        if (CreateGame.Instance == null)
        {
            return;
        }

        if (CreateGame.Instance.IsStartGame)
        {
            // Due entries are gathered first and activated afterwards, because BotActivate removes
            // items from eatOffObj and doing so inside the first loop would shift its indexes.
            List<Timer> delectObjs = new List<Timer>();

            for (int i = 0; i < eatOffObj.Count; i++)
            {
                eatOffObj[i].timer += Time.deltaTime;
                // Entries that BotActivate leaves in place, such as bots in Chicken mode, keep
                // counting past switchTime and are handed over again every frame.
                if (eatOffObj[i].timer >= switchTime)
                {
                    delectObjs.Add(eatOffObj[i]);
                }
            }

            for (int i = 0; i < delectObjs.Count; i++)
            {
                BotActivate(delectObjs[i]);
            }            
        }
    }
    public void InitMainPlayer()
    {
        MainPlayer = Player.CreatePlayer(GameCache.GetInstance().ModelData[GameAccountCahche.GetInstance().GameCacheInfo.CurModelID]);
    }

    public void InitOtherPlayer()
    {
        List<int> unusedColors = new List<int>(nameColors.Count);
        for (int i = 0; i < nameColors.Count; i++)
        {
            unusedColors.Add(i);
        }
        OtherPlayer.index = 0;

        // The value read here is replaced in every branch: Chicken mode takes the map's counts,
        // the other modes take the grade's.
        Dictionary<int, int> gradeAITypeRatio = GameCache.GetInstance().GradeData[GameAccountCahche.GetInstance().GameCacheInfo.CurGrading].GetAITotalDic();
        // 设置关卡或者地图参数
        switch (CreateGame.GameMode)
        {
            case ConstData.GameMode.Normal:
                gradeAITypeRatio = GameCache.GetInstance().GradeData[GameAccountCahche.GetInstance().GameCacheInfo.CurGrading].GetAITotalDic();
                break;
            case ConstData.GameMode.Chicken:
                gradeAITypeRatio = GameCache.GetInstance().MapData[GameAccountCahche.GetInstance().GameCacheInfo.CurMapId].GetAITotalDic();
                break;
            default:
                gradeAITypeRatio = GameCache.GetInstance().GradeData[GameAccountCahche.GetInstance().GameCacheInfo.CurGrading].GetAITotalDic();
                break;
        }


        // Each key is a bot AI type and its value is how many bots of that type to spawn; every
        // bot takes one colour out of unusedColors.
        foreach (var temp in gradeAITypeRatio.Keys)
        {
            for (int i = 0; i < gradeAITypeRatio[temp]; i++)
            {
                // unusedColors holds colour indexes still unused, so total bots must not exceed the
                // number of name colours or Range(0, 0) yields an empty-list index.
                int curIndex = unusedColors[UnityEngine.Random.Range(0, unusedColors.Count)];
                // 避免机器人重复颜色
                while (GameCache.GetInstance().NameColorData[curIndex + 1].NameColor == GameCache.GetInstance().SkinData[GameAccountCahche.GetInstance().GameCacheInfo.CurSkin].NameColor)
                {
                    curIndex = unusedColors[UnityEngine.Random.Range(0, unusedColors.Count)];
                }
                // Removing the chosen index keeps each bot's colour distinct from the others.
                unusedColors.Remove(curIndex);
                // Range with ints excludes the upper bound, so one past GetLastModelId lets the
                // last model be chosen.
                int model = UnityEngine.Random.Range(ConstData.RoleStartID, GetLastModelId() + 1);

                // GetBotAIData matches this AI type at the current grade's AILevel, also in
                // Chicken mode, where the counts came from the map.
                OtherPlayerList.Add(OtherPlayer.CreateOtherPlayer(GameCache.GetInstance().ModelData[model], GetBotAIData(temp, GameCache.GetInstance().GradeData[GameAccountCahche.GetInstance().GameCacheInfo.CurGrading]), nameColors[curIndex]));



            }
        }
    }

    /// <summary>
    /// Returns the id of the last model, in ModelData's enumeration order, whose id lies between
    /// RoleStartID and RoleEndID inclusive, or 0 when none does.
    /// </summary>
    private int GetLastModelId()
    {
        int modelid = 0;
        foreach (var item in GameCache.GetInstance().ModelData.Keys)
        {
            if (GameCache.GetInstance().ModelData[item].id >= ConstData.RoleStartID 
                && GameCache.GetInstance().ModelData[item].id <= ConstData.RoleEndID )
            {
                modelid = GameCache.GetInstance().ModelData[item].id;
            }
        }
        return modelid;
    }

    /// <summary>
    /// Returns the first BotAIData whose Type and Level both match, or null when no entry does.
    /// </summary>
    private BotAIData GetBotAIData(int aiType, GradeData grade)
    {
        foreach (var item in GameCache.GetInstance().BotAIData.Keys)
        {
            BotAIData tempData = GameCache.GetInstance().BotAIData[item];
            if (tempData.Type == aiType && tempData.Level == grade.AILevel)
            {
                return tempData;
            }
        }
        return null;
    }
    public void AddOtherPlayer(Player otherPlayer)
    {
        if (OtherPlayerList.Contains(otherPlayer) == false)
        {
            OtherPlayerList.Add(otherPlayer);
        }
    }
    public void RemoveOtherPlayer(Player otherPlayer)
    {
        if (OtherPlayerList.Contains(otherPlayer))
        {
            Destroy(otherPlayer.gameObject);
            OtherPlayerList.Remove(otherPlayer);
        }
    }
    /// <summary>
    /// Destroys every player object and clears the references; MainPlayer is null afterwards, so
    /// calls that read it need InitMainPlayer first.
    /// </summary>
    public void RemoveAllPlayer()
    {
        GameObject.Destroy(MainPlayer.gameObject);
        MainPlayer = null;
        for (int i = 0; i < OtherPlayerList.Count; i++)
        {
            GameObject.Destroy(OtherPlayerList[i].gameObject);
        }
        OtherPlayerList.Clear();
    }
    private void MoveAudioListeners()
    {
        if (MainPlayer.gameObject.activeSelf)
        {
            AudioListener temp = Camera.main.gameObject.GetComponent<AudioListener>();
            temp.enabled = false;
        }
        else
        {
            AudioListener temp = Camera.main.gameObject.GetComponent<AudioListener>();
            temp.enabled = true;
        }
    }
    /// <summary>
    /// Returns at once for a null or destroyed obj. Bots are stopped on their NavMesh and
    /// deactivated. The main player is deactivated, its DeadNum is raised and the death UI for the
    /// current mode is shown.
    /// </summary>
    public void BotPlayDead(GameObject obj, BasePlayer aiBasePlayer=null)
    {
        if (!obj)
        {
            return;
        }
        BaseAI ai = obj.GetComponent<BaseAI>();
        //非玩家
        if (ai)
        {
            ai.navMesh.isStopped = true;
            ai.isAlive = false;
            ai.navMesh.ResetPath();
            obj.SetActive(false);
        }
        else
        {
            obj.SetActive(false);
            MainPlayer.DeadNum++;
            switch (CreateGame.GameMode)
            {
                case ConstData.GameMode.Normal:
                    WaitingUI.CreateWaitingUI(WaitingUI.WaiteType.Dead, aiBasePlayer);
                    break;
                case ConstData.GameMode.Chicken:
                    // In Chicken mode the first death offers a revive through WaitingUI, unless
                    // ads are enabled and no video is loaded. A second death, or a missing video,
                    // ends the match and returns before the Timer is queued or the count is
                    // lowered.
                    if (!ChickenGameUI.Instance.IsRevived)
                    {
                        ChickenGameUI.Instance.IsRevived = true;
                        if (GameAccountCahche.GetInstance().GameCacheInfo.IsShowADS)
                        {
                            if (ADSManage.GetInstance().IsAnyVideoLoaded())
                            {
                                WaitingUI.CreateWaitingUI(WaitingUI.WaiteType.Chicken, aiBasePlayer);
                            }
                            else
                            {
                                ChickenGameUI.Instance.GameOver();
                                return;
                            }
                        }
                        else
                        {
                            WaitingUI.CreateWaitingUI(WaitingUI.WaiteType.Chicken, aiBasePlayer);
                        }
                    }
                    else
                    {
                        ChickenGameUI.Instance.GameOver();
                        return;
                    }
                    break;
                default:
                    break;
            }



        }

        // Every other path queues the dead object, so Update hands it to BotActivate after
        // switchTime seconds.
        Timer t = new Timer();
        t.obj = obj;
        t.timer = 0;
        eatOffObj.Add(t);

        //主玩家死了，切换听筒到其他玩家
        if (obj == MainPlayer.gameObject)
        {
            MoveAudioListeners();
        }

        if (CreateGame.GameMode == ConstData.GameMode.Chicken)
        {
            ChickenGameUI.Instance.PeopleDead(true);
        }
    }


    public List<Vector3> birthPosList = new List<Vector3>();
    public List<Vector3> birthPosList2 = new List<Vector3>();

    /// <summary>
    /// 重生AI
    /// </summary>
    public void BotActivate(Timer obj)
    {
        // Bots respawn only outside Chicken mode, at a position from MainPlayer.GetRandomPosition;
        // in Chicken mode a dead bot's entry stays in eatOffObj.
        if (obj.obj == null)
        {
            return;
        }
        BaseAI ai = obj.obj.GetComponent<BaseAI>();
        //敌人      
        if (ai && CreateGame.GameMode != ConstData.GameMode.Chicken)
        {
            obj.obj.SetActive(true);
            ai.navMesh.isStopped = false;
            ai.isAlive = true;
            obj.obj.transform.position = MainPlayer.GetRandomPosition();           
            eatOffObj.Remove(obj);
        }

        //玩家
        if (obj.obj == MainPlayer.gameObject)
        {
            // Raises the Chicken survivor count again, undoing the PeopleDead(true) from the main
            // player's death.
            if (CreateGame.GameMode == ConstData.GameMode.Chicken)
            {
                ChickenGameUI.Instance.PeopleDead(false);
            }
            obj.obj.SetActive(true);
            obj.obj.transform.position = MainPlayer.GetRandomPosition();

            eatOffObj.Remove(obj);
            // isInvincible is set before ReturnCanBeEat starts, and that coroutine clears it three
            // seconds later.
            obj.obj.GetComponent<Player>().isInvincible = true;
            StartCoroutine(ReturnCanBeEat(obj.obj.GetComponent<Player>()));

            //死亡后，切换回主人的听筒
            MoveAudioListeners();
        }
    }

    /// <summary>
    /// 防止被血量高的玩家秒杀
    /// </summary>
    /// <param name="player"></param>
    /// <returns></returns>
    IEnumerator ReturnCanBeEat(Player player)
    {

        yield return new WaitForSeconds(3);
        player.isInvincible = false;
    }

    /// <summary>
    /// 此时主玩家已经换了皮肤
    /// </summary> 
    public void ResetOtherPlayerSkin()
    {
        // The list leaves out the player's current skin, so no bot wears it. Each bot gets one
        // random skin from the list, so two bots may share one.
        List<int> RandomList = GetSkinsWithoutPlayerSkin();
        foreach (var item in OtherPlayerList)
        {
            // Range with ints excludes its upper bound, so Count picks any skin of the list.
            item.SetModelAppearance((new List<int>() { RandomList[UnityEngine.Random.Range(0, RandomList.Count)] }));
        }
    }

    /// <summary>
    /// Collects the ids of ModelSkin-type skins other than the one currently selected in the
    /// account cache.
    /// </summary>
    private List<int> GetSkinsWithoutPlayerSkin()
    {
        List<int> rt = new List<int>();
        foreach (var item in GameCache.GetInstance().SkinData.Values)
        {
            if (item.Type == (int)ConstData.SkinType.ModelSkin && item.id != GameAccountCahche.GetInstance().GameCacheInfo.CurSkin)
            {
                rt.Add(item.id);
            }
        }
        return rt;
    }

    /// <summary>
    /// Shows every name tag, the main player's included, and schedules each to be destroyed after
    /// five seconds.
    /// </summary>
    public void DestoryRoboatTempNameUI()
    {
        foreach (var item in OtherPlayerList)
        {
            item.tempNameUI.SetActive(true);
            Destroy(item.tempNameUI.gameObject, 5);
        }
        MainPlayer.tempNameUI.SetActive(true);
        Destroy(MainPlayer.tempNameUI.gameObject, 5);
    }

    /// <summary>
    /// Checks only the bots, not the main player.
    /// </summary>
    public bool IsHaveSameSkin(int skinid)
    {
        foreach (var item in OtherPlayerList)
        {
            if (item._CurSkinID == skinid)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Revives the first queued entry that has a Player component straight through BotActivate,
    /// without waiting for switchTime; does nothing when none is queued.
    /// </summary>
    public void ReviveMainPlayer()
    {
        for (int i = 0; i < eatOffObj.Count; i++)
        {
            if (eatOffObj[i].obj.GetComponent<Player>())
            {
                BotActivate(eatOffObj[i]);
                break;
            }
        }
    }

    /// <summary>
    /// One respawn-queue entry: the dead player's object and the seconds it has waited.
    /// </summary>
    public class Timer
    {
        public GameObject obj;
        public float timer;
    }
}
