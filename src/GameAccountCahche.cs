/*
 * Keeps one GameCacheInfo that survives scene loads and is stored as JSON in "Archive.data"
 * through FileUtils. GetInstance creates the host object on first use. AddComponent runs Awake at
 * once, which sets S_Instance and loads the archive, so that first call already returns the
 * instance. OnDestroy saves before clearing the instance.
 */
using System.Text;
using UnityEngine;

public class GameAccountCahche : MonoBehaviour
{
    public GameCacheInfo GameCacheInfo
    {
        get
        {
            return _GameCacheInfo;
        }
    }

    GameCacheInfo _GameCacheInfo = new GameCacheInfo();
    static GameAccountCahche S_Instance = null;

    public const string _Archive = "Archive.data";

    static GameObject S_GameAccountObject;

    public static GameAccountCahche GetInstance()
    {
        if (S_Instance == null && S_GameAccountObject == null)
        {
            S_GameAccountObject = new GameObject("S_GameAccountObject");
            S_GameAccountObject.AddComponent<GameAccountCahche>();
            DontDestroyOnLoad(S_GameAccountObject);
        }
        return S_Instance;
    }

    void Awake()
    {
        S_Instance = this;

        Load_Archive();
    }

    void OnDestroy()
    {
        Save();
        if (S_GameAccountObject != null)
        {
            Destroy(S_GameAccountObject);
        }
        S_Instance = null;
    }

    void Load_Archive()
    {
        // If there is no data, the new empty GameCacheInfo made at field initialization is kept.
        byte[] bytes = FileUtils.Instance.ReadFileWithBinary(_Archive);
        if (bytes != null)
        {
            string json = Encoding.Default.GetString(bytes);
            _GameCacheInfo = LitJson.JsonMapper.ToObject<GameCacheInfo>(json);
        }
    }

    public void Save()
    {
        string str = LitJson.JsonMapper.ToJson(_GameCacheInfo);
        byte[] bytes = Encoding.Default.GetBytes(str);
        FileUtils.Instance.WriteFileWithBinary(_Archive, bytes);
    }
}
