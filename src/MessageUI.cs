/*
 * A plain message panel. The static creator instantiates it under the UI canvas, and Init sets the
 * title, text, close visibility and confirm handler. Dismissing it clears the online checker's
 * stop-move flag, plays a click, removes the panel from the manager queue and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MessageUI : MonoBehaviour
{

    public Button ConfirmBtn;
    public Button CloseBtn;
    public Text Title;
    public Text Content;
    public static MessageUI Instance;

    MessageMgr messageMgr;
    RectTransform rectTransform;
    void Awake()
    {
        // Holds whichever panel woke most recently.
        Instance = this;
        CloseBtn.onClick.AddListener(OnClickConfirmBtn);
        rectTransform = GetComponent<RectTransform>();
    }



    void Update()
    {
        // Moving the panel to the last sibling every frame keeps it drawn above the other canvas
        // children.
        rectTransform.SetAsLastSibling();
    }
    public void Init(string title, string content, bool isShowClose, MessageMgr mgr, UnityAction confirmAction)
    {
        messageMgr = mgr;
        Title.text = title;
        Content.text = content;
        if (!isShowClose)
        {
            CloseBtn.gameObject.SetActive(false);
        }
        if (confirmAction == null)
        {
            ConfirmBtn.onClick.AddListener(OnClickConfirmBtn);
        }
        else
        {
            ConfirmBtn.onClick.AddListener(() =>
            {
                // The caller's action runs before the panel is dismissed.
                confirmAction();
                OnClickConfirmBtn();
            });
        }
    }
    public void OnClickConfirmBtn()
    {
        if (CheckOnline.Instance.isStopMove)
        {
            CheckOnline.Instance.isStopMove = false;
        }
        SoundManage.GetInstance().PlayerSound(gameObject, "Click1");
        messageMgr.RemoveMessage(gameObject);
        Destroy(gameObject);
    }
    public static GameObject CreateMessageUI(string title, string content, bool isShowClose, MessageMgr mgr, UnityAction confirmAction = null)
    {
        GameObject msg = GameObject.Instantiate(Resources.Load("Prefab/UI_Message")) as GameObject;
        msg.transform.SetParent(GameObject.Find(ConstData.UICanvas).transform, false);
        msg.GetComponent<MessageUI>().Init(title, content, isShowClose, mgr, confirmAction);
        return msg;
    }
}
