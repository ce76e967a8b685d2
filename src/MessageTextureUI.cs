/*
 * Builds a message panel that lists skin icons. The static creator instantiates the prefab under
 * the UI canvas and calls Init. Init fills both title and both text fields, adds one icon per skin
 * id and wires the buttons. Confirm and close both end in OnClickConfirmBtn, which removes the
 * panel from the manager's queue and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 带礼物框的消息框
/// </summary>
public class MessageTextureUI : MonoBehaviour
{

    public Button ConfirmBtn;
    public Button CloseBtn;
    public Text Title;
    public Text Title2;
    public Text Desc;
    public Text Desc2;
    public Transform ContentParent;
    MessageMgr messageMgr;

    void Awake()
    {

        // The close button only dismisses the panel and never runs the confirm action.
        CloseBtn.onClick.AddListener(OnClickConfirmBtn);
    }



    public void Init(string title, string content, int[] skinId, bool isShowClose, MessageMgr Mgr, UnityAction confirmAction = null)
    {
        messageMgr = Mgr;
        Title.text = title;
        Title2.text = title;
        Desc.text = content;
        Desc2.text = content;
        for (int i = 0; i < skinId.Length; i++)
        {
            // Each id must be a key in SkinData; that entry's image path is loaded as the icon
            // sprite.
            string path = GameCache.GetInstance().SkinData[skinId[i]].ImageResource;
            GameObject gift = GameObject.Instantiate(Resources.Load("Prefab/UI_GiftIcon") as GameObject, ContentParent);
            gift.transform.Find("Icon").GetComponent<Image>().sprite = Resources.Load(path, typeof(Sprite)) as Sprite;
        }
        if (skinId.Length <= 3)
        {
            // With three or fewer icons, vertical scrolling is turned off.
            GetComponentInChildren<ScrollRect>().vertical = false;
        }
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
            // The caller's action runs first, then the panel is dismissed.
            ConfirmBtn.onClick.AddListener(() =>
            {
                confirmAction();
                OnClickConfirmBtn();
            });
        }
    }


    public void OnClickConfirmBtn()
    {
        SoundManage.GetInstance().PlayerSound(gameObject, "Click1");
        // This relies on Init having supplied the manager.
        messageMgr.RemoveMessage(gameObject);
        Destroy(gameObject);
    }

    public static GameObject CreateMessageTextureUI(string title, string content, int[] skinId, bool isShowClose, MessageMgr mgr, UnityAction confirmAction = null)
    {
        GameObject msg = GameObject.Instantiate(Resources.Load("Prefab/UI_MessageGift")) as GameObject;
        msg.transform.SetParent(GameObject.Find(ConstData.UICanvas).transform, false);
        msg.GetComponent<MessageTextureUI>().Init(title, content, skinId, isShowClose, mgr, confirmAction);
        return msg;
    }
}
