/*
 * Queues message panels so that only the oldest one is visible. Each new panel is added to the
 * list and hidden unless it sits first. Removing a panel reveals the next one. The list is emptied
 * whenever a new level loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class MessageMgr : MonoBehaviour
{

    public static MessageMgr Instance;
   
    List<GameObject> messageUIList;

    void Awake()
    {
        Instance = this;
        messageUIList = new List<GameObject>();
    }

    /// <summary>
    /// A panel stays active only if it is at index 0; later panels wait inactive until
    /// RemoveMessage reaches them.
    /// </summary>
    void ShowMessage(GameObject msg)
    {
        msg.SetActive(false);
        if (messageUIList.IndexOf(msg) == 0)
        {
            msg.SetActive(true);
        }
    }
    /// <summary>
    /// 创建带皮肤的信息框
    /// </summary>
    public GameObject CreateMessageTextureUI(string title, string content, int[] skinId, bool isShowClose = false, UnityAction confirmAction = null)
    {
        GameObject msg = MessageTextureUI.CreateMessageTextureUI(title, content, skinId, isShowClose, this, confirmAction);
        messageUIList.Add(msg);
        ShowMessage(msg);
        return msg;
    }

    /// <summary>
    /// 创建普通信息框
    /// </summary>
    public GameObject CreateMessageUI(string title, string content, bool isShowClose, UnityAction confirmAction = null)
    {
        GameObject msg = MessageUI.CreateMessageUI(title, content, isShowClose, this, confirmAction);
        messageUIList.Add(msg);
        ShowMessage(msg);
        return msg;
    }

    //创建评价界面
    public GameObject CreateRateUs()
    {
        GameObject msg = Instantiate(Resources.Load("Prefab/UI_Rate"), GameObject.Find(ConstData.UICanvas).transform) as GameObject;
        messageUIList.Add(msg);
        ShowMessage(msg);
        return msg;
    }

    /// <summary>
    /// 从消息队列中移除消息
    /// </summary>
    public void RemoveMessage(GameObject obj)
    {
        // Objects not in the queue are ignored; Remove drops only the first matching entry.
        if (messageUIList.Contains(obj))
        {
            messageUIList.Remove(obj);
            //把队列中的第一个消息显示出来
            if (messageUIList.Count > 0)
            {
                messageUIList[0].SetActive(true);
            }
        }
    }

    void OnLevelWasLoaded(int level)
    {
        // This only clears the references and does not destroy any panel.
        messageUIList.Clear();
    }
}
