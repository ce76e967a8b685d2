/*
 * Bridges Unity and an Android Java billing class: Init creates the Java object and sends it a
 * JSON config naming the GameObject and method to call back, Pay sends a product request, and the
 * Java side answers through Java_Call_Unity_OnPayCallBack with a JSON CODE. A zero CODE removes
 * ads, shows the unlocked skins and records gifts, while any other code or a read error reports -1
 * to the registered result handler. Init must run before Pay, since Pay uses the object that Init
 * creates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UNITY_Assert = UnityEngine.Debug;

public class Google_InApp_billing : MonoBehaviour
{
    //google 购买 private  字段定义
    private const string GOOGLE_APP_ID = "YOUR_GOOGLE_APP_ID";

    private const string GOOGLE_BASE64_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
    //给java 回调 传过去的string 同时需要在ADRealese ann_extendPlugin.java Java_Call_Unity_OnPayCallBack 这个方法回调对应string
    private const string UNITY_OBJECT_NAME = "Google_InApp_billing";
    //回调java 的方法名 
    private const string UNITY_CALL_BACK_NAME = "Java_Call_Unity_OnPayCallBack";

    enum ePAY_CODE
    {
       Success= 0
      ,Cancel = -1//取消付款
      ,Fail=1//失败
      ,TIMEOUT = 2//超时
    };

    private System.Action<int> _pay_result;
    /// <summary>
    /// Write-only; the handler set here is called with -1 on failed or unreadable purchase results.
    /// </summary>
    public System.Action<int> PAY_RESULT_CALLBACK
    {
        set
        {
            _pay_result = value;
        }

    }



    #region unity方法
    static Google_InApp_billing mInstance = null;

    public static Google_InApp_billing Instatce
    {
        get
        {
            if (mInstance == null)
            {
                // Created on first access and kept across scene loads so the callback target
                // outlives scene changes.
                GameObject go = new GameObject(UNITY_OBJECT_NAME);
                mInstance = go.AddComponent<Google_InApp_billing>();
                DontDestroyOnLoad(go);
            }
            return mInstance;
        }
    }
    private long mPayCheckTime = 0;
    private bool mDoCheck = false;
    /// <summary>
    /// 初始化
    /// </summary>
    AndroidJavaObject _androidJavaObject;
    public void Init()
    {
        _androidJavaObject = new AndroidJavaObject("com.HAWK.libs.GoogleInAppBilling");
        _androidJavaObject.CallStatic("Unity_Call_Java_Init", ToInitJson());
    }
    /// <summary>
    /// 支付
    /// </summary>
    /// <param name="product_id">商品Id</param>
    /// <param name="itemID">当前物品Id</param>
    public void Pay(string product_id,string itemID= "0")
    {
        // With itemID left at its default this sends e.g. {"PRODUCT_ID":"p1","PAY_LOAD":"0"}.
        JsonData jd = new JsonData();
        jd["PRODUCT_ID"] = product_id;
        jd["PAY_LOAD"] = itemID;
        D.Log("unity PRODUCT_ID = " + product_id);
        _androidJavaObject.CallStatic("Unity_Call_Java_Pay", jd.ToJson());
    }
    /// <summary>
    /// 回调
    /// </summary>
    /// <param name="strObj"></param>
    private void Java_Call_Unity_OnPayCallBack(string strObj)
    {
        D.Log("unity str =" + strObj);
        JsonData jd = JsonMapper.ToObject(strObj);
        try
        {
            // A missing CODE, or one that is not an int, lands in the catch below and is handled
            // like a failed payment.
            int CODE = (int)jd["CODE"];
            D.Log("unity CODE:" + CODE);
            if (CODE != 0)
            {
                if (_pay_result != null)
                {
                    _pay_result(-1);
                }
                if (ConstData.IsUseSDK)
                {
                    FirebaseEvent.NoAdsFail();
                }
                return;
            }
        }
        catch (Exception e)
        {
            D.LogError("unity error:" + e.Message);
            if (_pay_result != null)
            {
                _pay_result(-1);
            }
            if (ConstData.IsUseSDK)
            {
                FirebaseEvent.NoAdsFail();
            }
            return;
        }
        
        if (ConstData.IsUseSDK)
        {
            FirebaseEvent.NoAdsSuccess();
        }
        GameAccountCahche.GetInstance().GameCacheInfo.IsShowADS = false;
        if (StartUI.instance)
        {
            StartUI.instance._ADSBtn.gameObject.SetActive(GameAccountCahche.GetInstance().GameCacheInfo.IsShowADS);
        }
        List<int> skinIdList = new List<int>();
        // Collects the ids of skins whose UnlockType is 8 so the message can show them.
        foreach (var item in GameCache.GetInstance().SkinData.Values)
        {
            if (item.UnlockType != 8)
            {
                continue;
            }
            skinIdList.Add(item.id);
        }
        MessageMgr.Instance.CreateMessageTextureUI(GameCache.GetInstance().TipsData[15].Desc, GameCache.GetInstance().TipsData[17].Desc, skinIdList.ToArray(), false);

        foreach (var item in StartUI.instance.noAds)
        {
            GameAccountCahche.GetInstance().GameCacheInfo.UnLockGiftList.Add(item);
        }
        StartUI.instance.CheckNew();
    }

    #endregion

    /// <summary>
    /// Builds the init JSON with a JsonWriter: IS_DEBUG as a bool, then the app id, key, Unity
    /// object name and callback method name as strings.
    /// </summary>
    string ToInitJson()
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter w = new JsonWriter(sb);
        w.WriteObjectStart();
        w.WritePropertyName("IS_DEBUG");
        w.Write(ConstData.IsDebug);
        w.WritePropertyName("GOOGLE_APP_ID");
        w.Write(GOOGLE_APP_ID);
        w.WritePropertyName("GOOGLE_BASE64_KEY");
        w.Write(GOOGLE_BASE64_KEY);
        w.WritePropertyName("UNITY_OBJECT_NAME");
        w.Write(UNITY_OBJECT_NAME);
        w.WritePropertyName("UNITY_CALL_BACK_NAME");
        w.Write(UNITY_CALL_BACK_NAME);
        w.WriteObjectEnd();
        return sb.ToString();
    }
}
