/*
 * Shows a reward panel reading "+N". Pressing confirm destroys the panel and plays a star effect
 * on the UI canvas, which is removed after three seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class MulRewardMsgUI : MonoBehaviour
{
    Text num;
    Button confirmBtn;

    void Awake()
    {
        num = transform.Find("BackMask/Reward/Message2").GetComponent<Text>();
        confirmBtn = transform.Find("BackMask/Btn_yes").GetComponent<Button>();
        confirmBtn.onClick.AddListener(() =>
        {
            Destroy(gameObject);
            GameObject effectPrefab = Instantiate(Resources.Load<GameObject>("Effect/FX_3d_star"), GameObject.Find(ConstData.UICanvas).transform);
            Destroy(effectPrefab,3);
        });
    }

    void Init(int num)
    {
        // Example: 5 is shown as "+5".
        this.num.text = "+" + num.ToString();
    }

    public static GameObject CreateMulRewardMsg(int num)
    {
        MulRewardMsgUI prefab = Instantiate(Resources.Load<GameObject>("Prefab/UI_MulRewardMsg"), GameObject.Find(ConstData.UICanvas).transform).GetComponent<MulRewardMsgUI>();
        prefab.Init(num);
        return prefab.gameObject;
    }
}
