/*
 * Bot player built on BasePlayer. CreateOtherPlayer instantiates the model prefab, finds a free
 * floor spot with GetBotPosition, adds this component and a NavMeshAgent, then calls Init. Init
 * picks a random name, runs the base setup, chooses one random body skin, trail and eat effect
 * that differ from the account's current ones, and attaches an AI behaviour component by AI type.
 * GetBotPosition passes its result back through the static positionBot field, which
 * CreateOtherPlayer reads right after the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;


public class OtherPlayer : BasePlayer
{
    /// <summary>
    /// Incremented once per CreateOtherPlayer call.
    /// </summary>
    public static int index = 0;
    public static List<Vector3> birthPosList = new List<Vector3>();
    /// <summary>
    /// Output slot of GetBotPosition; CreateOtherPlayer reads it immediately after the call.
    /// </summary>
    public static Vector3 positionBot = Vector3.zero;  //出生点数据


    private BotAIData _CurAIData;
    public BotAIData CurAIData
    {
        get
        {
            return _CurAIData;
        }
    }

    public GameObject MarkObj;

    /// <summary>
    /// Filled in Awake with every child of the eat-area node, all switched off.
    /// </summary>
    public List<GameObject> botColliderList = new List<GameObject>();   //机器人体型检测数据


    private void Awake()
    {
        GameObject temShape = transform.Find(ConstData.EatArea).gameObject;

        for(int i = 0; i < temShape.transform.childCount; i++)
        {
            temShape.transform.GetChild(i).gameObject.SetActive(false);
            botColliderList.Add(temShape.transform.GetChild(i).gameObject);
        }

    }
    // Use this for initialization
    void Start()
    {
        // Created once; the marker gets the name and color set by Init, since Start runs after
        // CreateOtherPlayer has already called Init.
        if (!MarkObj)
        {
            MarkObj = Instantiate(Resources.Load<GameObject>("Prefab/UI_EnemyMark"));

            MarkObj.GetComponent<PlayerPosMarkUI>().SetTarget = gameObject;

            MarkObj.GetComponent<PlayerPosMarkUI>().SetName = _CurName;
            MarkObj.GetComponent<PlayerPosMarkUI>().SetColor = NameColor;
        }

    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// 初始化对象数据.
    /// </summary>
    /// <param name="modelData"></param>
    /// <param name="botAIData"></param>
    /// <param name="nameColor"></param>
    public void Init(ModelData modelData, BotAIData botAIData, Color nameColor)
    {
        // The name is chosen before base.Init, and before Start hands it to the marker.
        SetName();
         base.Init(modelData, nameColor);

        _CurAIData = botAIData;

        List<int> skinIdList = new List<int>();
        List<int> tailList = new List<int>();       //尾巴
        List<int> mouthList = new List<int>();         //吃球
        List<int> tempFindSkinID = new List<int>();     //寻找当前的

        // 根据模型ID获取本模型可穿戴的道具列表
        for (int i = 0; i < GameCache.GetInstance().SkinData.Count; i++)
        {
            // Skin ids run from 1 to Count, hence i + 1.
            SkinData data = GameCache.GetInstance().SkinData[i + 1];
            // Body skins must belong to this model and differ from both the account's current skin
            // and any skin PlayerManage reports as already in use. Trails and eat effects only
            // need to differ from the account's current ones.
            if (data.Type == (int)ConstData.SkinType.ModelSkin && data.id != GameAccountCahche.GetInstance().GameCacheInfo.CurSkin 
                && !PlayerManage.Instance.IsHaveSameSkin(data.id) && data.Model == _CurModeData.id)
            {
                skinIdList.Add(data.id);    //添加没有当前的ID  过滤玩家相同的ID
            }
            if (data.Type == (int)ConstData.SkinType.Tail && data.id != GameAccountCahche.GetInstance().GameCacheInfo.CurTailEffect)
            {
                tailList.Add(data.id);  //添加尾巴ID
            }
            if (data.Type == (int)ConstData.SkinType.Mouth && data.id != GameAccountCahche.GetInstance().GameCacheInfo.CurMouthEffect)
            {
                mouthList.Add(data.id);  //添加吃球效果的ID
            }
        }

        // 随机在可穿戴道具列表中获取其中一套装扮
        int skinindex = 0, tailindex = 0, mouthindex = 0;
        // Each category contributes at most one random id, and an empty list adds nothing.
        if (skinIdList.Count > 0)
        {
            skinindex = UnityEngine.Random.Range(0, skinIdList.Count);
            tempFindSkinID.Add(skinIdList[skinindex]);
        }

        if (tailList.Count > 0)
        {
            tailindex = UnityEngine.Random.Range(0, tailList.Count);
            tempFindSkinID.Add(tailList[tailindex]);
        }

        if (mouthList.Count > 0)
        {
            mouthindex = UnityEngine.Random.Range(0, mouthList.Count);
            tempFindSkinID.Add(mouthList[mouthindex]);
        }

        // Ids of zero or below are collected first and removed afterwards, because removing inside
        // the foreach would invalidate the enumerator.
        List<int> deleteIDlist = new List<int>(); 
         foreach(int shinID in tempFindSkinID)
         {
            if(shinID <= 0)
            {
                deleteIDlist.Add(shinID);
            }
         } 
         for(int i = 0; i< deleteIDlist.Count; i++)
         {
            if(deleteIDlist[i] <= 0)
            {
                tempFindSkinID.Remove(deleteIDlist[i]);
            }
         }

    
        // With nothing left, the bot keeps the prefab's default look and NameColor.
        if (tempFindSkinID.Count > 0)
        {
            SetModelAppearance(tempFindSkinID);       //设置换肤
        }

        // Adds the behaviour matching the AI type; an unknown type leaves the bot without an AI
        // component. When the bot is created through CreateOtherPlayer, the NavMeshAgent is
        // already on the object at this point.
        switch ((ConstData.AIType)_CurAIData.Type)
        {
            case ConstData.AIType.Murder:         //猎杀AI
                gameObject.AddComponent<MurderAI>();
                break;
            case ConstData.AIType.Explore:        //探索AI
                gameObject.AddComponent<ExploreAI>();
                break;
            case ConstData.AIType.Achievement:    //成就AI
                gameObject.AddComponent<AchievementAI>();
                break;
            case ConstData.AIType.Social:         //社交AI
                gameObject.AddComponent<SocialAI>();
                break;
            default:
                break;

        }

    }

    /// <summary>
    /// 设置机器人的名字.
    /// </summary>
    void SetName()
    {
        int count = GameCache.GetInstance().NameData.Count;
        // Picks a first name, a last name, or both from the same entry, each with equal chance.
        switch (UnityEngine.Random.Range(0, 3))
        {
            case 0:
                // Random.Range with ints excludes the upper bound, so count + 1 lets the 1-based
                // NameData[count] be picked.
                _CurName = GameCache.GetInstance().NameData[UnityEngine.Random.Range(1, count + 1)].FirstName;
                break;
            case 1:
                _CurName = GameCache.GetInstance().NameData[UnityEngine.Random.Range(1, count + 1)].LastName;
                break;
            case 2:
                int value = UnityEngine.Random.Range(1, count + 1);
                _CurName = GameCache.GetInstance().NameData[value].FirstName + GameCache.GetInstance().NameData[value].LastName;
                break;
        } 
    }

    /// <summary>
    /// 生成玩家对象静态接口.
    /// </summary>
    /// <param name="modelData"></param>
    /// <param name="botAIData"></param>
    /// <param name="nameColor"></param>
    /// <returns></returns>
    public static OtherPlayer CreateOtherPlayer(ModelData modelData, BotAIData botAIData, Color nameColor)
    {
        OtherPlayer otherPlayer = null;
        GameObject obj = null;


        // 生成对象，生成出来的对象初始位置在屏幕正中，需要在之后重新进行位置设置

        obj = Instantiate(Resources.Load(modelData.Resouce)) as GameObject;
        // A missing CapsuleCollider is only logged, and creation continues.
        if (!obj.GetComponent<CapsuleCollider>())
        {
            D.LogError("预制体" + modelData.Name + "没有挂CapsuleCollider路径是 = " + modelData.Resouce);
        }
        GetBotPosition(obj.GetComponent<CapsuleCollider>());
        obj.transform.position = positionBot;
        // Random yaw; the integer Range gives whole degrees from 0 to 358.
        obj.transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 359), 0);
        index++;

        // AddComponent runs Awake and OnEnable at once, so the eat-area list and name UI exist
        // before Init.
        otherPlayer = obj.AddComponent<OtherPlayer>();
        obj.AddComponent<UnityEngine.AI.NavMeshAgent>();        //寻路组件
        otherPlayer.Init(modelData, botAIData, nameColor);

        return otherPlayer;
    }

    public static void GetBotPosition(CapsuleCollider capsule)
    {
        Vector3 birthpos = Vector3.zero;

        // Chooses the spawn center. Solo and Normal use the current start data. Chicken picks a
        // random id from the map's comma-separated PosId list and parses that entry's
        // RolePosition. Other modes use the origin.
        switch (CreateGame.GameMode)
        {
            case ConstData.GameMode.Solo:
            case ConstData.GameMode.Normal:
                birthpos = CreateGame.Instance.CurStartPosData.GetPlayerPosition();

                break;
            case ConstData.GameMode.Chicken:
                string[] tempposlist = GameCache.GetInstance().MapData[GameAccountCahche.GetInstance().GameCacheInfo.CurMapId].PosId.Split(',');  //出生点数组
                birthpos = ConstData.Str2Vector3(GameCache.GetInstance().StartPosData[int.Parse(tempposlist[UnityEngine.Random.Range(0, tempposlist.Length)])].RolePosition);

                break;
            default:
                break;
        }


        // Square search area of half-width AIRadius around the center in x and z; for example,
        // center (5, 0, 5) with AIRadius 10 gives x and z in −5..15.
        Vector2 minCorner = new Vector2(birthpos.x - CreateGame.Instance.CurStartPosData.AIRadius, birthpos.z - CreateGame.Instance.CurStartPosData.AIRadius);    //构造计算点
        Vector2 maxCorner = new Vector2(birthpos.x + CreateGame.Instance.CurStartPosData.AIRadius, birthpos.z + CreateGame.Instance.CurStartPosData.AIRadius);

        // Keeps sampling until a spot passes; the only exit is the return below.
        while (true)
        {
            float x = UnityEngine.Random.Range(minCorner.x, maxCorner.x);
            float z = UnityEngine.Random.Range(minCorner.y, maxCorner.y);

            //发射ray射线 检查是否碰到地板
            Vector3 tempPos = new Vector3(x, birthpos.y + 200, z);

            // The ray starts 200 above the center height and reaches 1000 downward.
            Ray ray = new Ray(tempPos, -Vector3.up);
            List<RaycastHit> raylist = Physics.RaycastAll(ray, 1000).OrderBy(hit => hit.distance).ToList();

            if (raylist.Count > 0)
            {
                // Sorted by distance, so the first entry is the topmost hit.
                var firstray = raylist[0];
                // A spot is accepted only if the topmost surface is tagged Way and no collider on
                // the Player layer lies within three capsule radii of the hit point.
                if (firstray.transform.gameObject.tag == "Way" && !Physics.CheckSphere(firstray.point, capsule.radius * 3, LayerMask.GetMask("Player")))
                {
                    // y comes from the hit point, so the bot stands on the floor surface.
                    positionBot = new Vector3(x, firstray.point.y, z);
                    return;
                }
            }
        }
    }

}
