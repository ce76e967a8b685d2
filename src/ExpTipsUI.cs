/*
 * Floating text above the main player's head that shows gained experience, a kill message or a
 * level-up notice. CreateExpTipsUI instantiates the prefab under the UI canvas and calls Init,
 * which picks one of three styles and starts a tween on PosY. Update re-projects the head position
 * every frame and adds PosY, so the text follows the player while it rises. When the tween
 * completes, the object destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ExpTipsUI : MonoBehaviour
{
    public Text Exp;
    /// <summary>
    /// Vertical offset added on top of the head position. The tween in Init drives it up from 0,
    /// and Update reads it.
    /// </summary>
    private float PosY;
    public void Init(int exp,Color killColor,string killStr = "", bool isLevelUp = false)
    {
        //设置UI在对应玩家头顶
        Vector3 pos = ConstData.WorldToUIPoint(transform.parent.parent.GetComponent<Canvas>(),
        PlayerManage.Instance.MainPlayer.transform.Find(ConstData.HeadPath));
        transform.position = pos;

        float duration = 0, to = 0;
        RectTransform rect = Exp.GetComponent<RectTransform>();
        // isLevelUp is checked first, so a level-up ignores killStr and exp.
        if (isLevelUp)
        {
            //是否需要满等级的特殊表现
            Exp.fontSize = 90;
            rect.sizeDelta = new Vector2(460, 200);
            Exp.text = "Size Up！";
            Exp.color = new Color32(0xEE, 0xCF, 0x1B, 0xFF);
            duration = 1;
            to = 0.4f;
            //播放变大提示音
            SoundManage.GetInstance().PlayerSound(gameObject, "LeverUp");
        }
        else if (killStr != string.Empty)
        {
            //自己是否杀死了其他玩家
            Exp.fontSize = 60;
            rect.sizeDelta = new Vector2(645, 140);
            Exp.text = killStr + " +" + exp.ToString();
            Exp.color = killColor;
            duration = 1;
            to = 0.8f;
        }
        else
        {
            //默认状态
            Exp.fontSize = 30;
            rect.sizeDelta = new Vector2(150, 70);
            Exp.text = "+" + exp.ToString();
            duration = 0.5f;
            to = 0.8f;
        }

        // The tween runs PosY from 0 up to "to" over "duration" seconds;
        // level-up rises 0.4 in 1 second, then the pop-up destroys itself.
        DOTween.To(() => PosY, (x) => PosY = x, to, duration).onComplete=()=> 
        {
            Delete();
        };
    }
    /// <summary>
    /// Runs every frame and overwrites the position set in Init, so Init's placement only holds
    /// until the first Update.
    /// </summary>
    private void Update()
    {
        //设置UI在对应玩家头顶
        Vector3 pos = ConstData.WorldToUIPoint(transform.parent.parent.GetComponent<Canvas>(),
        PlayerManage.Instance.MainPlayer.transform.Find(ConstData.HeadPath));
        pos.y += PosY;
        transform.position = pos;
    }
    private void Delete()
    {
        Destroy(gameObject);
    }
    public static GameObject CreateExpTipsUI(int exp, Color killColor, string killStr = "",bool isLevelUp = false)
    {
        //获取加载预制体
        GameObject obj = Instantiate(Resources.Load("Prefab/UI_ExpTips")) as GameObject;
        //指定父物体
        obj.transform.SetParent(GameObject.Find(ConstData.UICanvas).transform);
        // Init runs right after parenting because it reaches the canvas through the new parent
        // chain.
        obj.transform.localScale = Vector3.one;
        obj.GetComponent<ExpTipsUI>().Init(exp, killColor, killStr, isLevelUp);
        //返回对象
        return obj;
    }
}
