/*
 * Component that, when it wakes, opens the loading screen for the current map's game scene and
 * clears the cached in-game flag.
 */
using UnityEngine;

public class UIManage :MonoBehaviour {

    public static UIManage Instance;
    public UIManage()
    {
    }
    /// <summary>
    /// Lazily builds a persistent holder object. AddComponent runs Awake right away, so the scene
    /// load starts during this call.
    /// </summary>
    public static UIManage GetInstance()
    {
        if(Instance==null)
        {
            GameObject g = new GameObject("UIManage");
            Instance = g.AddComponent<UIManage>();
            GameObject.DontDestroyOnLoad(g);
        }
        return Instance;
    }
    void Awake()
    {
        Instance = this;
        D.Log("启动Load界面...");
        // The scene name joins "Game" with the cached map id, so map id 3 loads "Game3".
        LoadingUI.LoadScene("Game"+ GameAccountCahche.GetInstance().GameCacheInfo.CurMapId);
        GameCache.GetInstance().IntoGame = false;

    }
}
