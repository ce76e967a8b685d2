/*
 * Wraps a native iOS in-app purchase bridge for a single no-ads product. Instatce lazily creates
 * one persistent object that holds the component. Start initializes the native manager and, if
 * purchases are allowed, requests that product's info. The string handlers fill productInfo and
 * ReStoreProductInfo, and Pay buys the identifier found in each stored entry. ProvideContent runs
 * BuySuccess, which turns ads off and unlocks the noAds gift list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class Apple_InApp : MonoBehaviour
{
    public static Apple_InApp mInstance;
    //调用ios函数
    [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "TestMsg")]
    private static extern void TestMsg();

    [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "TestSendString")]
    private static extern void TestSendString(string s);

    [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "TestGetString")]
    private static extern void TestGetString();



    //调用IOS
    [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "InitIAPManager")]
    private static extern void InitIAPManager();

    [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "IsProductAvailable")]
    private static extern bool IsProductAvailable();

    [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "RequstProductInfo")]
    private static extern void RequstProductInfo(string s);

    [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "BuyProduct")]
    private static extern void BuyProduct(string s);

    public List<string> productInfo = new List<string>();
    public List<string> ReStoreProductInfo = new List<string>();

    // 无广告皮肤礼包
    private string product = "blockads1_0299";

    /// <summary>
    /// Creates the GameObject only when no instance is stored, and DontDestroyOnLoad keeps it
    /// across scene loads.
    /// </summary>
    public static Apple_InApp Instatce()
    {
        if (mInstance == null)
        {
            GameObject go = new GameObject("Apple_InApp");
            mInstance = go.AddComponent<Apple_InApp>();
            DontDestroyOnLoad(go);
        }
        return mInstance;
    }
    // Use this for initialization
    void Start()
    {
        InitIAPManager();
        if (!IsProductAvailable())
        {
            Debug.LogError("不能购买");
            return;
        }
        RequstProductInfo(product);
    }
    /// <summary>
    /// 测试ios方法
    /// </summary>
    /// <param name="s"></param>
    void IOSToU(string s)
    {
        Debug.Log("[MsgFrom ios]" + s);
    }
    /// <summary>
    /// 获取商品信息，信息之间以制表符分割
    /// </summary>
    /// <param name="s"></param>
    void ShowProductList(string s)
    {
        // Entries accumulate without deduplication, and Pay issues one purchase per entry.
        productInfo.Add(s);
    }
    /// <summary>
    /// 进行恢复购买操作
    /// </summary>
    /// <param name="s"></param>
    void ReStoreProductList(string s)
    {
        // Restores are skipped when ads are already disabled. Only an exact match with the product
        // identifier sets the restore flag.
        if (!GameAccountCahche.GetInstance().GameCacheInfo.IsShowADS)
            return;
        Debug.Log("苹果恢复购买" + s);
        ReStoreProductInfo.Add(s);
        if (s == product)
        {
            GameCache.GetInstance().isAppleRestoreSuccess = true;
        }
    }

    void ProvideContent(string s)
    {
        Debug.Log("[MsgFrom ios]proivideContent : " + s);
        BuySuccess();
    }

    void BuySuccess()
    {
        if (ConstData.IsUseSDK)
        {
            FirebaseEvent.NoAdsSuccess();
        }
        // Ads are switched off before the UI is touched, so the ADS button is hidden by passing
        // the new false value.
        GameAccountCahche.GetInstance().GameCacheInfo.IsShowADS = false;
        if (StartUI.instance)
        {
            StartUI.instance._ADSBtn.gameObject.SetActive(GameAccountCahche.GetInstance().GameCacheInfo.IsShowADS);
        }

        List<int> ids = new List<int>();
        MessageMgr.Instance.CreateMessageTextureUI(GameCache.GetInstance().TipsData[15].Desc, GameCache.GetInstance().TipsData[17].Desc, StartUI.instance.noAds.ToArray(), false, null);
        // Every id in StartUI.instance.noAds is added to the unlock list; these are the same ids
        // shown in the message above.
        foreach (int id in StartUI.instance.noAds)
        {
            GameAccountCahche.GetInstance().GameCacheInfo.UnLockGiftList.Add(id);
        }

        StartUI.instance.CheckNew();
    }


    public void Pay()
    {
        
        if (!IsProductAvailable())
        {
            Debug.LogError("不能支付购买");
            return;
        }
        // Each entry is split on tabs, and its last field is taken as the product identifier. For
        // example, an entry holding x, y and z separated by tabs buys z. With no stored entries,
        // nothing is bought.
        for (int i = 0; i < productInfo.Count; i++)
        {
            string[] tempInfo = productInfo[i].Split('\t');
            Debug.Log("[Buy]" + tempInfo[tempInfo.Length - 1]);
            BuyProduct(tempInfo[tempInfo.Length - 1]);
        }
    }
}
