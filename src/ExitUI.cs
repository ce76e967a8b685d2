/*
 * Shows a quit-confirmation dialog on the UI canvas. CreateExitUI builds it from a prefab, and
 * Awake stores it in the static Instance and wires the two buttons. Yes plays a click, saves the
 * account cache and quits the application. No plays a click, destroys the dialog and clears
 * Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitUI : MonoBehaviour
{
    //退出UI挂载脚本
    public static ExitUI Instance;
    public Button YesBtn;
    public Button NoBtn;

    private void Awake()
    {
        //实例保存
        Instance = this;
        //添加按钮事件
        YesBtn.onClick.AddListener(OnClickYes);
        NoBtn.onClick.AddListener(OnClickNo);
    }
    //是按钮
    private void OnClickYes()
    {
        //播放点击音效
        SoundManage.GetInstance().PlayerSound(gameObject, "Click1");
        //游戏数据保存
        GameAccountCahche.GetInstance().Save();
        // Saving comes first so the account data is written before the application exits.
        Application.Quit();
    }
    private void OnClickNo()
    {
        //播放点击音效
        SoundManage.GetInstance().PlayerSound(gameObject, "Click1");
        //删除界面
        Destroy(gameObject);
        //清空保存
        Instance = null;
    }
    //创建退出UI
    public static GameObject CreateExitUI()
    {
        //获取加载预制体
        GameObject obj = Instantiate(Resources.Load("Prefab/UI_Exit")) as GameObject;
        //指定父物体
        obj.transform.SetParent(GameObject.Find(ConstData.UICanvas).transform);
        //初始化大小与坐标
        obj.transform.localPosition = new Vector3(0, 0, -244.27f);
        // Zero offsets on both corners make the dialog's rect match its parent's rect.
        obj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        obj.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        obj.transform.localScale = Vector3.one;
        //物体依然存在场景中
        DontDestroyOnLoad(obj);
        //返回对象
        return obj;
    }
}
