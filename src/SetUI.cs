/*
 * Settings panel. Start shows the toggle that matches the stored music flag. The two toggle
 * handlers swap the visible toggle, then call OnSound. OnSound flips the music and sound flags
 * together, stops or starts playback and, with the SDK enabled, logs an event. Closing plays a
 * click and destroys the panel. A button opens an external page and prefers an installed app.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime.InteropServices;

public class SetUI : MonoBehaviour
{
    public static SetUI Instance;
    public Button buttonClose;
    public Button openFbBtn;
    public Text version;

    public GameObject toggleOpen;
    public GameObject toggleClose;
    void Awake()
    {
        Instance = this;
        buttonClose.onClick.AddListener(OnClose);
        openFbBtn.onClick.AddListener(OpenFacebook);
        version.text = string.Empty;
    }


    // Use this for initialization
    void Start()
    {

        // The toggles mirror IsOpenMusic here, and the handlers below depend on them staying in
        // step.
        if (GameAccountCahche.GetInstance().GameCacheInfo.IsOpenMusic)
        {
            toggleClose.SetActive(false);
            toggleOpen.SetActive(true);
        }
        else
        {
            toggleClose.SetActive(true);
            toggleOpen.SetActive(false);
        }
    }


    public void OnClose()
    {

        SoundManage.GetInstance().PlayerSound(gameObject, "Click1");
        Destroy(gameObject);
    }

    public void OnSound()
    {
        D.Log("Music Setting");



        // Music and sound are always switched together, so there is no separate sound-only state.
        if (GameAccountCahche.GetInstance().GameCacheInfo.IsOpenMusic)
        {

            D.Log("Music close");

            SoundManage.GetInstance().StopMusic();
            SoundManage.GetInstance().StopAllSound();

            GameAccountCahche.GetInstance().GameCacheInfo.IsOpenMusic = false;
            GameAccountCahche.GetInstance().GameCacheInfo.IsOpenSound = false;

            if(ConstData.IsUseSDK)
            {
                FirebaseEvent.CloseMusic();
            }
        }
        else
        {
            D.Log("Music open");

            GameAccountCahche.GetInstance().GameCacheInfo.IsOpenMusic = true;
            GameAccountCahche.GetInstance().GameCacheInfo.IsOpenSound = true;
            SoundManage.GetInstance().PlayMusic("BackGround_Game");
            SoundManage.GetInstance().PlayerSound(gameObject, "Click1");

            if(ConstData.IsUseSDK)
            {
                FirebaseEvent.OpenMusic();
            }
        }


    }

    public void SetPlayMusic()
    {
        
        D.Log("SetPlayMusic");
        // Acts only while the on toggle is visible; a repeated tap does nothing.
        if(!toggleOpen.activeSelf)
            return;
        toggleOpen.SetActive(false);
        toggleClose.SetActive(true);
        OnSound();
    }

    public void SetCloseMusic()
    {
        D.Log("SetCloseMusic");
        SoundManage.GetInstance().PlayerSound(gameObject, "Click1");
        // The click above plays even when this guard returns.
        if(!toggleClose.activeSelf)
            return;
        toggleClose.SetActive(false);
        toggleOpen.SetActive(true);
        OnSound();
    }

    void OpenFacebook()
    {
        // Skipped in the editor, because the Android package lookup below only works on a device.
        if (Application.platform == RuntimePlatform.WindowsEditor ||
          Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }

        // Opens the app's deep link when its package is installed, and the web page otherwise.
        if (JudgeHaveApp("com.facebook.katana"))
        {
            Application.OpenURL("fb://page/000000000000000/");
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/examplegamestudio");
        }
    }

    bool JudgeHaveApp(string packageName)
    {
        // Walks the installed-package list through the Android PackageManager and compares each
        // package name exactly.
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject appList = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
        int size = appList.Call<int>("size");

        for (int i = 0; i < size; i++)
        {
            AndroidJavaObject appinfo = appList.Call<AndroidJavaObject>("get", i);
            string package = appinfo.Get<string>("packageName");
            // CompareTo returns 0 only for equal strings.
            if (package.CompareTo(packageName) == 0)
            {
                return true;
            }
        }
        return false;

    }
    [DllImport("__Internal")]
    private static extern bool IOSOpenApp(string s);
}
