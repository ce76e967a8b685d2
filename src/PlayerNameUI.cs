/*
 * Keeps a name plate above a player. CreatePlayerNameUI parents the plate to the UI canvas, and
 * Init binds the target. Start then picks the grade background and name, and Update follows the
 * head point every frame. The main player uses its stored grading. Other players get a random
 * grading near it, which is written back to their BasePlayer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 玩家名称UI
/// </summary>
public class PlayerNameUI : MonoBehaviour 
{
    Image BackGround;
    Text PlayerName;
    GameObject Target;
    int randomLevel=5;
    /// <summary>
    /// Must run before Start, which reads Target.
    /// </summary>
    public void Init(GameObject traget)
    {
        this.Target = traget;

        PlayerName = transform.Find("player_name").GetComponent<Text>();
        BackGround = transform.Find("BackGround").GetComponent<Image>();

        PlayerName.color=Target.GetComponent<BasePlayer>().NameColor;
    }

    void Start()
    {
        if(Target==PlayerManage.GetInstance().MainPlayer.gameObject)//玩家自身
        {
            GradeData data=GameCache.GetInstance().GradeData[GameAccountCahche.GetInstance().GameCacheInfo.CurGrading];
            BackGround.sprite = Resources.Load(data.Resource, typeof(Sprite)) as Sprite;
        }
        else//其他玩家
        {
            List<GradeData> _temp=new List<GradeData>();
            //遍历数据表
            foreach (var item in GameCache.GetInstance().GradeData.Values)
            {
                //与当前玩家ai等级一致的元素 加入到新表里
                if (item.AILevel==Target.GetComponent<OtherPlayer>().CurAIData.Level)
                {
                    _temp.Add(item);
                }
            }
            
            // Random.Range with ints excludes the max, so the pick runs from max(1, cur-5) to
            // min(count, cur+5). Example: cur 3 with count 20 gives Range(1, 9), so values 1..8.
            // Cur 18 gives Range(13, 21), so values 13..20.
            int grading=UnityEngine.Random.Range((GameAccountCahche.GetInstance().GameCacheInfo.CurGrading-randomLevel)<1?1:GameAccountCahche.GetInstance().GameCacheInfo.CurGrading-randomLevel,(GameAccountCahche.GetInstance().GameCacheInfo.CurGrading + randomLevel) > GameCache.GetInstance().GradeData.Count ? GameCache.GetInstance().GradeData.Count+1 : GameAccountCahche.GetInstance().GameCacheInfo.CurGrading+randomLevel+1);
            
            BackGround.sprite = Resources.Load(GameCache.GetInstance().GradeData[grading].Resource, typeof(Sprite)) as Sprite;
            
            Target.GetComponent<BasePlayer>().Grading = grading;
        }
        PlayerName.color=Target.GetComponent<BasePlayer>().NameColor;
        PlayerName.text = Target.GetComponent<BasePlayer>()._CurName;
        
    }
    void Update()
    {
        // Positioning is skipped while the target is destroyed or inactive.
        if (Target && Target.activeSelf)
        {
            Vector3 pos = ConstData.WorldToUIPoint(transform.parent.parent.GetComponent<Canvas>(), Target.transform.Find(ConstData.HeadPath));
            transform.position = pos;
        }
    }

    public static GameObject CreatePlayerNameUI(GameObject traget)
    {
        GameObject prefab = Instantiate(Resources.Load("Prefab/UI_CharacterUI")) as GameObject;
        // Parenting this way keeps the world scale, so the local scale is reset to one afterwards.
        prefab.transform.SetParent(GameObject.Find(ConstData.UICanvas).transform);
        prefab.transform.localScale = Vector3.one;
        prefab.GetComponent<PlayerNameUI>().Init(traget);
        return prefab;
    }
}
