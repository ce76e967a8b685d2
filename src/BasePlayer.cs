/*
 * Shared player behaviour for the player and bot subclasses: it tracks experience, maps it to a
 * level from the role table, and grows the body and its effects when the level rises. Init sets
 * the starting mass and scale from the role row of _CurLevel. Once the game has started, Update
 * compares _CurExp with _OldExp and calls CheckLevel, which calls SetSize only when the level
 * differs from _OldLevel. SetModelAppearance applies skin ids (body material, trail effect, eat
 * effect), and SetNameColor tints the label. OnEnable creates the name UI objects and OnDisable
 * destroys them, so they exist only while the component is enabled.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 只有基本仍至作用的基础玩家服务于不同的玩家.
/// </summary>
public class BasePlayer : MonoBehaviour
{
    /// <summary>
    /// Callback signature that SetSize fires with the new level after each level change.
    /// </summary>
    public delegate void LevelUp(int level);
    /// <summary>
    /// Experience value last seen by Update; any difference from _CurExp is what triggers a level
    /// check.
    /// </summary>
    public int _OldExp;                  //旧的游戏经验
    public int _CurExp;                  //游戏经验
    public string _CurName = "Player";   //游戏道具当前名字
    public int _CurSkinID;                   //游戏道具当前换肤
    public int _CurLevel = 1;            //道具当前等级
    /// <summary>
    /// Trails _CurLevel and is updated only in SetSize, so CheckLevel can tell whether the level
    /// actually moved.
    /// </summary>
    public int _OldLevel = 1;            //道具当前等级
    public ModelData _CurModeData;       //载入游戏需要加载的道具结构

    public SkinData _CurTailData;        //载入游戏需要加载的专属特效
    public GameObject _TailObj;               //载入游戏需要加载的专属特效

    public SkinData _CurMouthData;       //载入游戏需要加载的吃球特效
    public GameObject _MouthObj;              //载入游戏需要加载的吃球特效

    public Color NameColor = Color.white;           //载入游戏需要加载的道具颜色
    public int EatPlayerNum; //吃球的个数
    public int DeadNum;     //被吃的个数
    public int Grading;//排名
    public string HexColro;   //自己的颜色
    /// <summary>
    /// Amount in 0–255 units subtracted from the brightest channel of the name color in
    /// SetNameColor; it becomes another player's offset plus 30 when that player shares this hex
    /// color.
    /// </summary>
    public int ColorOffset;
    public int NameColorIndex;
 
    public GameObject NameObj;               //当前UI路劲
    public LevelUp myLevelUp;                //档前回调函数
    protected CapsuleCollider capsule;


    public GameObject tempNameUI;            //UI父级
    //生命周期-------------------------
    protected virtual void Update()
    {
        if (CreateGame.Instance.IsStartGame)
        {
            // Re-activated every frame while the game runs, since OnEnable creates it hidden.
            NameObj.SetActive(true);   //创建名字UI

            if (_OldExp != _CurExp)
            {
                // 经验值变化更新体型
                CheckLevel();
                // Synced after CheckLevel, so one experience change leads to one level check.
                _OldExp = _CurExp;
            }
        }        
    }

    //对象属性初始化-------------------------
    public virtual void Init(ModelData modelData, Color nameColor)
    {
        _CurModeData = modelData;
        // Only bots take the passed color; for the local Player, SetNameColor derives it from the
        // skin.
        if (this is OtherPlayer)
        {
            NameColor = nameColor;
        }

        // RoleData is keyed by level number starting at 1, as CheckLevel's loop shows, so the
        // default _CurLevel of 1 picks the first row.
        RoleData roleData = GameCache.GetInstance().RoleData[_CurLevel];       //当前角色的数据

        transform.GetComponent<Rigidbody>().mass = roleData.Mass;      //根据数据更新体型

        transform.localScale = new Vector3(roleData.Size, roleData.Size, roleData.Size);

        capsule = GetComponent<CapsuleCollider>();
    }
    private void OnEnable()
    {

        // The UI is built only when it is missing, and OnDisable clears NameObj so that a
        // re-enable rebuilds it. When this component is added with AddComponent on an active
        // object, Unity runs OnEnable at once, before Init, so the marker below gets the name and
        // color fields as they are at that moment.
        if (!NameObj)
        {

            NameObj = PlayerNameUI.CreatePlayerNameUI(gameObject);   //初始化UI
            NameObj.SetActive(false);


            //创建一个临时UION
            tempNameUI = PlayerNameUI.CreatePlayerNameUI(gameObject);      //设置父级数据
            // Places the temporary UI at the screen point of the head node, using the Canvas two
            // levels above NameObj; that ancestor must carry a Canvas component.
            tempNameUI.transform.position = ConstData.WorldToUIPoint(NameObj.transform.parent.parent.GetComponent<Canvas>(), transform.Find(ConstData.HeadPath));    //设置临时的UI参数
            tempNameUI.SetActive(false);
        }
        //设置UI上的数据

        if (NameObj.GetComponent<PlayerPosMarkUI>() != null)
        {
            NameObj.GetComponent<PlayerPosMarkUI>().SetTarget = gameObject;
            NameObj.GetComponent<PlayerPosMarkUI>().SetColor = NameColor;
            NameObj.GetComponent<PlayerPosMarkUI>().SetName = _CurName;
        }
    }
    private void OnDisable()
    {
        Destroy(NameObj);
        Destroy(tempNameUI);
        // Cleared so the next OnEnable sees no NameObj and creates a fresh one.
        NameObj = null;
    }

    /// <summary>
    /// 设置道具的模型换肤.
    /// </summary>
    /// <param name="skinIdList"></param>
    public void SetModelAppearance(List<int> skinIdList)
    {
        //新增换装逻辑所有玩家顶换装
        for (int i = 0; i < skinIdList.Count; i++)
        {
            // Each id is looked up in the skin table and dispatched by type; a null entry is
            // skipped, and a later id of the same type overwrites an earlier one.
            int skinid = skinIdList[i];                 //当前皮肤ID
            SkinData curdata = GameCache.GetInstance().SkinData[skinid];    //获得当前皮肤数据

            Transform skinTrans = null;

            if (curdata != null)
            {
                switch ((ConstData.SkinType)curdata.Type)
                {
                    case ConstData.SkinType.ModelSkin:
                        // Body skin: records the id, recolors the name label, then swaps the first
                        // material.
                        _CurSkinID = skinid;
                        skinTrans = transform.Find(ConstData.ModelSkin);
                        SetNameColor(curdata.NameColor);             //设置名字颜色
                        if (skinTrans)
                        {
                            //角色换肤
                            Material[] mats = skinTrans.GetComponent<SkinnedMeshRenderer>().materials;

                            if (mats.Length > 0)
                            {
                                mats[0] = Resources.Load(curdata.Resource, typeof(Material)) as Material;
                                // Renderer.materials returns a copy, so the edited array must be
                                // assigned back for the swap to take effect.
                                skinTrans.GetComponent<SkinnedMeshRenderer>().materials = mats;
                            }
                        }
                        else
                        {
                           D.Log("预制体 " + transform.name + " 找不到Skin节点");
                        }
                       
                        break;
                    case ConstData.SkinType.Tail:
                        skinTrans = transform.Find(ConstData.TailEffect);

                        if (skinTrans)
                        {
                            _CurTailData = curdata;
                            // The trail prefab comes from a fixed model entry and the skin row
                            // only supplies the particle material, so a repeat call reuses
                            // _TailObj and just swaps its material.
                            ModelData data = GameCache.GetInstance().ModelData[ConstData.TailEffectStartID];

                            if (!_TailObj)
                            {
                                _TailObj = Instantiate(Resources.Load(data.Resouce)) as GameObject;
                            }
                            // With worldPositionStays false, the effect keeps its local transform
                            // under the trail node.
                            _TailObj.transform.SetParent(skinTrans, false);
                            _TailObj.transform.localPosition = Vector3.zero;
                            _TailObj.GetComponent<ParticleSystem>().GetComponent<Renderer>().material = Resources.Load(curdata.Resource, typeof(Material)) as Material;

                            if (_TailObj)
                            {
                                // Effect scale grows linearly with level: MaxScale divided by the
                                // number of role levels, times the current level, clamped to the
                                // skin's MinScale..MaxScale.
                                float curscale = Mathf.Clamp((_CurTailData.MaxScale / GameCache.GetInstance().RoleData.Count) * _CurLevel, _CurTailData.MinScale, _CurTailData.MaxScale);
                                _TailObj.transform.localScale = new Vector3(curscale, curscale, curscale);
                            }

                        }
                        else
                        {
                            D.Log("预制体 " + transform.name + " 找不到FX_move节点");
                        }                   
                        break;
                    case ConstData.SkinType.Mouth:
                        skinTrans = transform.Find(ConstData.MouthEffect);
                        if (skinTrans)
                        {
                            _CurMouthData = curdata;

                            ModelData data = GameCache.GetInstance().ModelData[ConstData.EatEffectStartID];

                            if (!_MouthObj)
                            {
                                _MouthObj = Instantiate(Resources.Load(data.Resouce)) as GameObject;
                            }

                            // The parent is set while keeping the world position, so local
                            // position and rotation are zeroed explicitly afterwards.
                            _MouthObj.transform.SetParent(skinTrans);
                            _MouthObj.transform.localPosition = Vector3.zero;
                            _MouthObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                            _MouthObj.GetComponent<ParticleSystem>().GetComponent<Renderer>().material = Resources.Load(curdata.Resource, typeof(Material)) as Material;

                            if (_MouthObj)
                            {
                                float curscale = Mathf.Clamp((_CurMouthData.MaxScale / GameCache.GetInstance().RoleData.Count) * _CurLevel, _CurMouthData.MinScale, _CurMouthData.MaxScale);
                                _MouthObj.transform.localScale = new Vector3(curscale, curscale, curscale);
                            }
                            // The eat effect is left hidden after setup.
                            _MouthObj.SetActive(false);
                        }
                        else
                        {
                            D.Log("预制体 " + transform.name + " 找不到FX_eat节点");
                        }   
                        break;
                }
            }
        }
    }
    private void SetNameColor(string hexColor)
    {
        // Only the local Player recomputes its color from the skin's hex value; for other classes
        // the existing NameColor is simply applied to the label.
        if (this is Player)
        {
            HexColro = hexColor;
            // If another player already uses the same hex color, the offset becomes that player's
            // offset plus 30, and with several matches the last one in the list wins. With no
            // match the offset keeps its previous value.
            for(int i = 0; i < PlayerManage.GetInstance().OtherPlayerList.Count; i++)
            {
                if (PlayerManage.GetInstance().OtherPlayerList[i].gameObject != gameObject && PlayerManage.GetInstance().OtherPlayerList[i].HexColro == HexColro)
                {
                    ColorOffset = PlayerManage.GetInstance().OtherPlayerList[i].ColorOffset + 30;

                }
            }
            NameColor =  ConstData.HexToColor(HexColro);

            float maxChannel = Mathf.Max(NameColor.r, NameColor.g);
            maxChannel = Mathf.Max(maxChannel, NameColor.b);

            // Darkens the brightest channel by ColorOffset/255, with ties going to red, then
            // green, then blue. Example: pure red (1, 0, 0) with an offset of 30 gives r = (255 −
            // 30) / 255 ≈ 0.88.
            if(maxChannel == NameColor.r)
            {
                NameColor.r = (NameColor.r * 255 - ColorOffset) / 255;
            }
            else if(maxChannel == NameColor.g)
            {
                NameColor.g = (NameColor.g * 255 - ColorOffset) / 255;
            }
            else if(maxChannel == NameColor.b)
            {
                NameColor.b = (NameColor.b * 255 - ColorOffset) / 255;
            }
        }

        Transform LabelSigntrans = transform.Find(ConstData.LabelSign);     //角色换肤颜色

        if (LabelSigntrans)
        {
            LabelSigntrans.GetComponent<SpriteRenderer>().color = NameColor;
        }
        else
        {
            D.Log("预制体 " + transform.name + " 找不到LabelSign节点");
        }      
       
    }

    /// <summary>
    /// 当前检测的经验值是否合适
    /// _curlevel在能吃随机球的成长里设置对应的经验值
    /// 比如在150以下成长为2级  就是_curlevel设置为2 
    /// 150 - 200成长为3级
    /// _curlevel设置为3
    /// </summary>
    public void CheckLevel()
    {
        // Scans levels 1..Count in order and takes the first whose inclusive ExpMin..ExpMax range
        // holds _CurExp. For example, with level 3 spanning 150–200, an experience of 160 gives
        // level 3. Experience outside every range falls back to the last level's id.
        bool isFind = false;

        for (int i = 1; i <= GameCache.GetInstance().RoleData.Count; i++)
        {
            RoleData tempdata = GameCache.GetInstance().RoleData[i];
            if (_CurExp >= tempdata.ExpMin && _CurExp <= tempdata.ExpMax)
            {
                _CurLevel = tempdata.id;
                isFind = true;
                break;
            }
        }
        if (!isFind)
        {
            _CurLevel = GameCache.GetInstance().RoleData[GameCache.GetInstance().RoleData.Count].id;
        }

        // SetSize runs only when the level differs from the last applied one, and SetSize then
        // updates _OldLevel.
        if (_OldLevel != _CurLevel)
        {
            SetSize();
        }
    }

    /// <summary>
    /// 通过当前的角色数据来设置道具的大小箭尾大小
    /// </summary>
    protected virtual void SetSize()
    {
        RoleData roleData = GameCache.GetInstance().RoleData[_CurLevel];

        // The body only grows: a smaller size for the new level is ignored, and mass changes only
        // together with growth. DOScale tweens the scale over 0.5 seconds.
        if (roleData.Size > transform.localScale.x)
        {
            transform.GetComponent<Rigidbody>().mass = roleData.Mass;
            transform.DOScale(new Vector3(roleData.Size, roleData.Size, roleData.Size), 0.5f);
        }

        //重设尾巴特效大小
        if (_TailObj)
        {
            // Effects are rescaled on every level change, up or down, with the same formula as in
            // SetModelAppearance.
            float scale = Mathf.Clamp((_CurTailData.MaxScale / GameCache.GetInstance().RoleData.Count) * _CurLevel, _CurTailData.MinScale, _CurTailData.MaxScale);

            _TailObj.transform.localScale = new Vector3(scale, scale, scale);
        }
        if (_MouthObj)
        {
            float scale = Mathf.Clamp((_CurMouthData.MaxScale / GameCache.GetInstance().RoleData.Count) * _CurLevel, _CurMouthData.MinScale, _CurMouthData.MaxScale);

            _MouthObj.transform.localScale = new Vector3(scale, scale, scale);
        }


        // Listeners receive the new level before _OldLevel is updated.
        if (myLevelUp != null)
        {
            myLevelUp(_CurLevel);
        }
        _OldLevel = _CurLevel;
    }

    public void PlayFragmentationEffect( )
    {
    }



}
