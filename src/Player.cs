/*
 * Drives the local player's eating and bumping. Each started frame it overlaps every eat-area box
 * against the scene and counts how many boxes touch each edible prop, rival player or air wall,
 * then picks the most-touched target. EatOrPush then either eats that target, which awards
 * experience and destroys a prop or reports a kill, or it plays a throttled collision sound and
 * asks PlayerControl to bounce the character back. Kill-streak messages come from KillTipsList and
 * reset after ConstData.KillTime seconds without a kill. CreatePlayer builds the object, and Init
 * then picks the equipped skin, tail and mouth items.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Player : BasePlayer
{
    /// <summary>
    /// Child boxes of the eat area. Awake deactivates them, and after that they are read only for
    /// their positions and scales as OverlapBox volumes. Their count also sets the two-thirds
    /// threshold in CheckIsEat.
    /// </summary>
    List<GameObject> ColliderList = new List<GameObject>();
    List<string> KillTipsList = new List<string>();
    /// <summary>
    /// Time the last collision sound started. Together with tempTarget it keeps the same target
    /// from causing another bump within 0.7 seconds.
    /// </summary>
    DateTime StartTime = DateTime.UtcNow;
    /// <summary>
    /// IsTimekeeping, KillTime and KillNum hold the kill streak. A player kill starts the timer and
    /// advances KillNum, and Update clears all three once ConstData.KillTime seconds pass without
    /// another kill.
    /// </summary>
    bool IsTimekeeping;

    float KillTime;
    int KillNum;
    GameObject AirWallParent;
    List<Vector3> rebornPos;
    /// <summary>
    /// Counts every successful eat, of props and players alike.
    /// </summary>
    public int EatTotale;
    private void Awake()
    {
        // Only Kill tips are kill-streak messages; their order sets which message goes with
        // the first, second, and later kills.
        foreach (TipsData tips in GameCache.GetInstance().TipsData.Values)
        {
            if (tips.Type == (int)ConstData.TipsTextType.Kill)
            {
                KillTipsList.Add(tips.Desc);
            }
        }

        GameObject ColliderParent = transform.Find(ConstData.EatArea).gameObject;
        for (int i = 0; i < ColliderParent.transform.childCount; i++)
        {
            // Inactive boxes still keep their transforms, and the transforms are all that
            // GetAllColliderTarget reads.
            ColliderParent.transform.GetChild(i).gameObject.SetActive(false);
            ColliderList.Add(ColliderParent.transform.GetChild(i).gameObject);
        }
        
        // An object is treated as an air wall only if it is a direct child of this object and is
        // also tagged AirWall.
        AirWallParent = CreateGame.Instance.Scenes.transform.Find("Map/AirWall").gameObject;

        rebornPos = new List<Vector3>();
        // Reborn points for the current map are stored as Vector3 strings separated by '|'. Each
        // one is converted by ConstData.Str2Vector3.
        string[] rebornPosTexts = GameCache.GetInstance().MapData[GameAccountCahche.GetInstance().GameCacheInfo.CurMapId].RebornPosition.Split('|');
        for (int i = 0; i < rebornPosTexts.Length; i++)
        {
            rebornPos.Add(ConstData.Str2Vector3(rebornPosTexts[i]));
        }
    }
    public override void Init(ModelData modelData, Color color)
    {
        _CurName = GameAccountCahche.GetInstance().GameCacheInfo.Name;
        base.Init(modelData, color);

        int DefaliutSkinID = -1;
        int DefaliutTrainID = -1;
        int DefaliutComposeID = -1;
        List<int> IsExistID = new List<int>();

        for (int i = 0; i < GameCache.GetInstance().SkinData.Count; i++)
        {
            // SkinData is read by keys 1 through Count, so the table is expected to be keyed
            // consecutively from 1. Every id read is recorded in IsExistID.
            SkinData data = GameCache.GetInstance().SkinData[i+1];
            IsExistID.Add(data.id);
            // DefaultUse marks the default item per slot; if several match, the last one read
            // wins, and if none match the slot keeps -1.
            if (data.Type == (int)ConstData.SkinType.ModelSkin && data.UnlockType == (int)ConstData.UnlockType.DefaultUse)
            {
                DefaliutSkinID = data.id;
            }
            else if (data.Type == (int)ConstData.SkinType.Tail && data.UnlockType == (int)ConstData.UnlockType.DefaultUse)
            {
                DefaliutTrainID = data.id;
            }
            else if (data.Type == (int)ConstData.SkinType.Mouth && data.UnlockType == (int)ConstData.UnlockType.DefaultUse)
            {
                DefaliutComposeID = data.id;
            }
        }
        // An equipped id from the account cache is used only if it exists in SkinData. Otherwise
        // the slot's default is used, and that default may be -1.
        int SkinID = PropID(IsExistID, GameAccountCahche.GetInstance().GameCacheInfo.CurSkin, DefaliutSkinID);
        int TrainID = PropID(IsExistID, GameAccountCahche.GetInstance().GameCacheInfo.CurTailEffect, DefaliutTrainID);
        int ComposeID = PropID(IsExistID, GameAccountCahche.GetInstance().GameCacheInfo.CurMouthEffect, DefaliutComposeID);

        List<int> EquipSkinID = new List<int>();
        EquipSkinID.Add(SkinID);
        EquipSkinID.Add(TrainID);
        EquipSkinID.Add(ComposeID);

        // An id of zero or below means a slot has nothing to show. These ids are gathered first
        // and removed afterwards, because removing from EquipSkinID while enumerating it would
        // throw. Remove drops one match per call and rList holds one entry per match, so every
        // such id is removed. Example: {5, -1, 12} becomes {5, 12}.
        List<int> rList = new List<int>();
        foreach (int id in EquipSkinID)
        {
            if (id <= 0)
            {
                rList.Add(id);
            }
        }

        for (int i = 0; i < rList.Count; i++)
        {
            if (rList[i] <= 0)
            {
                EquipSkinID.Remove(rList[i]);
            }
        }

        // If every slot was empty, the appearance is left untouched.
        if (EquipSkinID.Count > 0)
        {
            SetModelAppearance(EquipSkinID);
        }
    }
    /// <summary>
    /// Returns curID when the list contains it and defaultID otherwise. For example, a curID of 7
    /// that is absent from {1, 2, 3} gives defaultID.
    /// </summary>
    int PropID(List<int> isExist, int curID, int defaultID)
    {
        int ID = 0;
        if (isExist.Contains(curID))
        {
            ID = curID;
        }
        else
        {
            ID = defaultID;
        }
        return ID;
    }
    void OnDrawGizmos()
    {
    }

    //游戏帧
    protected override void Update()
    {
        if (CreateGame.Instance.IsStartGame)
        {
            base.Update();
            CheckIsEat();
            if (IsTimekeeping)
            {
                // EatOrPush restarts this window on each kill, so KillNum drops to zero only after
                // a full ConstData.KillTime passes with no kill.
                KillTime += Time.deltaTime;
                if (KillTime >= ConstData.KillTime)
                {
                    KillNum = 0;
                    KillTime = 0;
                    IsTimekeeping = false;
                }
            }
        }
        else
        {
            // While no round is running, the displayed name keeps following the cached account
            // name.
            _CurName = GameAccountCahche.GetInstance().GameCacheInfo.Name;
        }
    }

    //当角色移动的时候，触发碰撞事件
    public void CheckIsEat()
    {
        // The chosen target is the one touched by the most boxes. The comparison is strict, so a
        // later target with an equal count does not replace an earlier one.
        GameObject isEatObj = null;
        int MaxCount = 0;

        //获取四个检查碰撞盒碰撞到的所有对象，返回一个字典List，key = GameObject，value = 碰撞到的个数
        Dictionary<GameObject, int> TargetColliderList = GetAllColliderTarget();
        //遍历所有碰到的对象
        foreach (GameObject target in TargetColliderList.Keys)
        {
            //第一次遍历
            if (MaxCount == 0)
            {
                isEatObj = target;//temp
                MaxCount = TargetColliderList[target];//等于 碰到对象个数（ value值）
            }
            else
            {
                if (TargetColliderList[target] > MaxCount)
                {
                    MaxCount = TargetColliderList[target];
                    isEatObj = target;
                }
            }
        }
        // Integer division sets the bar. With four boxes, 4 * 2 / 3 is 2, so any target touched by
        // two or more boxes takes the first branch.
        if (isEatObj)
        {
            //如果碰到的个数大于我自身碰撞盒子个数的2/3
            if (MaxCount >= ColliderList.Count * 2 / 3)
            {
                ModelInfo info = isEatObj.GetComponent<ModelInfo>();   // 首先 获取到碰撞到GameObject上的ModelInfo组件 
                if (info)  // 如果 这个目标GameObject 上有ModelInfo组件 那么就判断 这个目标GameObject吃的经验 与 自己等级是否相同
                {
                    // Props at or below the player's level are eaten for their ExpData experience,
                    // props exactly one level above are left alone, and anything higher bounces
                    // the player. Example: at level 3, a level-4 prop fails both tests and nothing
                    // happens, while a level-5 prop triggers a push.
                    if (_CurLevel >= GameCache.GetInstance().ExpData[info.ExpId].Level) //判断我是否能够吃 目标物体
                    {
                        //通过这个方法 判断吃的经验 并执行吃下动画
                        EatOrPush(isEatObj, GameCache.GetInstance().ExpData[info.ExpId].Exp,true);
                    }
                    else if (_CurLevel < GameCache.GetInstance().ExpData[info.ExpId].Level - 1)
                    {
                        EatOrPush(isEatObj);
                    }
                }
                else  // 否则 目标物体是 其他玩家 或 空气墙
                {  
                    for (int i = 0; i < PlayerManage.GetInstance().OtherPlayerList.Count; i++)
                    {
                        BasePlayer temp = PlayerManage.GetInstance().OtherPlayerList[i];//所有玩家
                        if (isEatObj == temp.gameObject)  // 如果碰撞到的对象是 temp 玩家 那么就执行 吃的动作
                        {
                            // Only a rival of strictly lower level is eaten. That grants the
                            // EatenExp of the rival's level, and isBuild is false so it counts as
                            // a kill. A rival of equal or higher level bounces the player.
                            if (_CurLevel > temp._CurLevel)
                            {
                                EatOrPush(isEatObj, GameCache.GetInstance().RoleData[temp._CurLevel].EatenExp, false);
                            }
                            else
                            {
                                EatOrPush(isEatObj);
                            }
                            break;
                        }
                    }
                    // Touching an air wall always bounces the player back.
                    for (int i = 0; i < AirWallParent.transform.childCount; i++)
                    {
                        if (isEatObj == AirWallParent.transform.GetChild(i).gameObject && isEatObj.tag == "AirWall")
                        {
                            EatOrPush(isEatObj);
                            break;
                        }
                    }
                }
            }
            else
            {
                //目标物体带有modelInfo
                ModelInfo info = isEatObj.GetComponent<ModelInfo>();
                //目标物体有modelInfo
                if (info)
                {
                    // With fewer touching boxes, props follow the same level rules: eaten at or
                    // below the player's level, left alone one level above, pushed two or more
                    // levels above.
                    if (_CurLevel >= GameCache.GetInstance().ExpData[info.ExpId].Level && info.ExpId < ConstData.EatID)
                    {
                        EatOrPush(isEatObj, GameCache.GetInstance().ExpData[info.ExpId].Exp, true);
                    }
                    //等于或大于目标等级
                    else if (_CurLevel >= GameCache.GetInstance().ExpData[info.ExpId].Level)
                    {
                        EatOrPush(isEatObj, GameCache.GetInstance().ExpData[info.ExpId].Exp,true);
                    }
                    else if (_CurLevel < GameCache.GetInstance().ExpData[info.ExpId].Level - 1)
                    {
                        EatOrPush(isEatObj);
                    }
                }
                else
                {
                    // Rivals and air walls are handled here the same way as in the branch above.
                    for (int i = 0; i < PlayerManage.GetInstance().OtherPlayerList.Count; i++)
                    {
                        BasePlayer temp = PlayerManage.GetInstance().OtherPlayerList[i];
                        if (isEatObj == temp.gameObject)
                        {
                            if (_CurLevel > temp._CurLevel)
                            {
                                EatOrPush(isEatObj, GameCache.GetInstance().RoleData[temp._CurLevel].EatenExp, false);
                            }
                            else
                            {
                                EatOrPush(isEatObj);
                            }
                            break;
                        }
                    }
                    for (int i = 0; i < AirWallParent.transform.childCount; i++)
                    {
                        if (isEatObj == AirWallParent.transform.GetChild(i).gameObject && isEatObj.tag == "AirWall")
                        {
                            EatOrPush(isEatObj);
                            break;
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// The last target pushed against. With StartTime it suppresses repeat bumps against the same
    /// object for 0.7 seconds.
    /// </summary>
    GameObject tempTarget;
    private void EatOrPush(GameObject target, int exp = 0, bool isBuild = true)
    {
        // A positive exp means an eat, and zero (the default) means a bump. isBuild separates
        // props, which are destroyed, from rival players, which are reported dead and counted as
        // kills.
        if (exp > 0 )
        {
            string tips = string.Empty;
            if (_MouthObj)
            {
                GameObject mouth = GameObject.Instantiate(_MouthObj);
                Vector3 pos = target.transform.position;
                // The mouth effect appears over the target's x and z, raised above the player's
                // position by half the player's height.
                pos.y = transform.position.y + transform.localScale.y / 2;
                mouth.transform.position = pos;
                mouth.SetActive(true);
            }

            Animator AM = transform.Find("Character/Character_mesh").GetComponent<Animator>();
            AM.SetTrigger("PlayEat");

            Color color = Color.white;
            if (isBuild)
            {
                SoundManage.GetInstance().PlayerSound(target, "Bite");
                // The prop's ModelInfo gets DestorySelf before the object itself is destroyed.
                target.GetComponent<ModelInfo>().DestorySelf();
                Destroy(target);
            }
            else
            {
                SoundManage.GetInstance().PlayerSound(target, "EatMan");
                IsTimekeeping = true;
                KillTime = 0;
                // The streak message is picked before KillNum advances, and KillNum stops at the
                // last index, so later kills repeat the final message. Example: with three
                // messages, kills one to three use indices 0, 1 and 2, and a fourth kill uses
                // index 2 again.
                tips = KillTipsList[KillNum];
                // In Chicken mode the kill is also announced with both players' names and name
                // colors.
                if (CreateGame.GameMode == ConstData.GameMode.Chicken)
                {
                    ChickenGameUI.Instance.KillPeopleTips(_CurName, NameColor, target.GetComponent<BasePlayer>()._CurName, target.GetComponent<BasePlayer>().NameColor);
                }
                if (KillNum < KillTipsList.Count - 1)
                {
                    KillNum++;
                }
                // The floating exp tip takes the victim's name color, while props keep white.
                color = target.GetComponent<BasePlayer>().NameColor;
                // A kill is counted on MainPlayer and in the account's killPlayerCount, and the
                // victim is passed to PlayerManage.BotPlayDead.
                PlayerManage.GetInstance().MainPlayer.EatPlayerNum++;
                PlayerManage.GetInstance().BotPlayDead(target);
                GameAccountCahche.GetInstance().GameCacheInfo.killPlayerCount += 1;
            }
            EatTotale++;
            _CurExp += exp;
            // tips stays empty for props, so only kills show a streak message beside the
            // experience.
            ExpTipsUI.CreateExpTipsUI(exp, color, tips);
        }
        else
        {
            // Bumping the same target again within 0.7 seconds of the last collision sound does
            // nothing. This keeps the sound and the bounce from firing every frame while the
            // player is pressed against it.
            if (tempTarget == target)
            {
                if ((DateTime.UtcNow - StartTime).TotalSeconds <= 0.7)
                {
                    return;
                }
            }
            tempTarget = target;

            bool IsPlay = false;
            // Both paths play the Collision sound and restart the 0.7-second window. The loop only
            // ends early once it finds a Collision entry that is not playing.
            for (int i = 0; i < SoundManage.GetInstance().SoundList.Count; i++)
            {
                if (SoundManage.GetInstance().SoundList[i].Name == "Collision")
                {
                    if (!SoundManage.GetInstance().SoundList[i].Sound.isPlaying)
                    {
                        SoundManage.GetInstance().PlayerSound(target, "Collision");
                        StartTime = DateTime.UtcNow;
                        IsPlay = true;
                        break;
                    }
                }
            }
            if (!IsPlay)
            {
                SoundManage.GetInstance().PlayerSound(target, "Collision");
                StartTime = DateTime.UtcNow;
            }

            // Objects tagged MoveFood play the sound but do not bounce the player.
            if (target.tag != "MoveFood")
            {
                PlayerControl.Instance.AddForce();
            }
        }
    }
    //检查咬到的所有对象
    private Dictionary<GameObject, int> GetAllColliderTarget()
    {
        // Maps each touched object to its number of hit colliders across all boxes, so an object
        // inside every box scores ColliderList.Count. An object with several colliders in one box
        // adds one per collider.
        Dictionary<GameObject, int> isEatObj = new Dictionary<GameObject, int>(); // 创建一个字典

        for (int i = 0; i < ColliderList.Count; i++)  // 检查碰撞盒子的遍历
        {
            GameObject go = ColliderList[i];
            //PlayerScale x盒子scale
            Vector3 Size = new Vector3(transform.localScale.x * go.transform.localScale.x, transform.localScale.y * go.transform.localScale.y, transform.localScale.z * go.transform.localScale.z);

            // Size scales each box by the player's scale, is passed as OverlapBox half-extents and
            // is rotated with the player. Example: a player scale of 2 and a box scale of 0.5 give
            // a half-extent of 1 on that axis.
            Collider[] col = Physics.OverlapBox(go.transform.position, Size, transform.rotation);

            for (int j = 0; j < col.Length; j++)
            {
                GameObject hitObj = col[j].gameObject;
                ModelInfo info = hitObj.GetComponent<ModelInfo>(); // 如果有 info 说明hitObj不是 玩家
                // Props count only while IsEat is set. Other players are matched by reference
                // against OtherPlayerList, and air walls must be children of AirWallParent and
                // also carry the AirWall tag. Anything else is ignored.
                if (info)
                {
                    if (info.IsEat)
                    {
                        if (isEatObj.ContainsKey(hitObj)) // 是否包含 吃的对象键值
                        {
                            isEatObj[hitObj]++;
                        }
                        else
                        {
                            isEatObj.Add(hitObj, 1);
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < PlayerManage.GetInstance().OtherPlayerList.Count; k++)
                    {
                        BasePlayer otherPlayer = PlayerManage.GetInstance().OtherPlayerList[k];
                        // Null entries in OtherPlayerList are skipped.
                        if (otherPlayer && hitObj == otherPlayer.gameObject) // 检查碰撞盒子 所有对象中 是否含有 玩家
                        {
                            if (isEatObj.ContainsKey(hitObj))
                            {
                                isEatObj[hitObj]++;
                            }
                            else
                            {
                                isEatObj.Add(hitObj, 1);
                            }
                            break;
                        }
                    }
                    for (int k = 0; k < AirWallParent.transform.childCount; k++)
                    {
                        if (hitObj == AirWallParent.transform.GetChild(k).gameObject && hitObj.tag == "AirWall")
                        {
                            if (isEatObj.ContainsKey(hitObj))
                            {
                                isEatObj[hitObj]++;
                            }
                            else
                            {
                                isEatObj.Add(hitObj, 1);
                            }
                            break;
                        }
                    }

                }
            }
        }
        //isEatObj 对象 遍历出来的值返回
        return isEatObj;
    }


    protected override void SetSize()
    {
        base.SetSize();
        // A zero-exp call with the last flag set refreshes the exp tips display after a size
        // change. The camera's orthographic size then tweens over 0.5 seconds to the CameraSize
        // for the main player's current level.
        ExpTipsUI.CreateExpTipsUI(0, Color.white, string.Empty, true);

        //相机移动
        DOTween.To(() => { return Camera.main.orthographicSize; }, x => Camera.main.orthographicSize = x, GameCache.GetInstance().RoleData[PlayerManage.GetInstance().MainPlayer._CurLevel].CameraSize, 0.5f);
    }



    /// <summary>
    /// 随机返回地图上一个复活的位置
    /// </summary>
    public Vector3 GetRandomPosition()
    {
        // Random.Range with int bounds excludes the maximum, so any index from 0 to Count-1 can
        // come out. The list needs at least one reborn point.
        return rebornPos[UnityEngine.Random.Range(0, rebornPos.Count)];
    }



    public bool isInvincible;


    // 创建我的角色
    public static Player CreatePlayer(ModelData modelData)
    {
        Player player = null;   // 创建新 玩家

        // 如果 当前角色 不挂有 CapsuleCollider 则输出日志
        GameObject player_ = GameObject.Instantiate(Resources.Load(modelData.Resouce)) as GameObject;
        // A missing CapsuleCollider is only logged, and creation goes on.
        if (!player_.GetComponent<CapsuleCollider>())
        {
            D.Log("预制体" + modelData.Name + "没有挂CapsuleCollider路径是 = " + modelData.Resouce);
        }
        player_.AddComponent<AudioListener>();

        player_.AddComponent<Transparent>();
        // On an active object, adding Player runs its Awake right away, so tips, eat boxes and
        // reborn points are loaded before Init below.
        player = player_.AddComponent<Player>();

        // PlayerControl is added only when the prefab lacks one. Its Start subscribes to
        // MainPlayer level-ups, so MainPlayer must be set before that first frame.
        if (!player_.GetComponent<PlayerControl>())
        {
            player_.AddComponent<PlayerControl>();
        }

        // Init runs last, after every component is attached.
        player.Init(modelData, Color.white);

        return player;
    }
}
