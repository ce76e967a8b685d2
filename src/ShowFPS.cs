/*
 * Measures the average frame rate over each fpsMeasuringDelta window. When it drops below 30, it
 * asks whether to lower the screen resolution, until the player accepts. The figure is also drawn
 * on screen when ConstData.IsDrawAppearance is set.
 */
using UnityEngine;
public class ShowFPS : MonoBehaviour
{
    public static bool IsChangeRatio = false;


    private float timePassed;
    private int m_FrameCount;
    private float m_FPS;
    public float fpsMeasuringDelta = 2f; //刷新时间(s) 
    void Start()
    {
        timePassed = 0;
    }
    void Update()
    {
        m_FrameCount++;
        timePassed += Time.deltaTime;
        if (timePassed > fpsMeasuringDelta)
        {
            // Frames divided by elapsed time; e.g. 50 frames over 2.05 seconds gives about 24.4,
            // which brings up the prompt.
            m_FPS = m_FrameCount / timePassed;
            timePassed = 0;
            m_FrameCount = 0;
            // The MessageUI.Instance check keeps a second prompt from opening while one is shown.
            if (m_FPS < 30 && !IsChangeRatio && MessageUI.Instance == null)
            {
                MessageMgr.Instance.CreateMessageUI(GameCache.GetInstance().TipsData[13].Desc, GameCache.GetInstance().TipsData[14].Desc,false, OnClickOk);
            }
        }
    }

    void OnClickOk()
    {
        if (!IsChangeRatio)
        {
            // Scales both sides to 60%, e.g. 1920×1080 becomes 1152×648, and stores the sizes in
            // the account cache.
            Screen.SetResolution((int)(Screen.width * 0.6f), (int)(Screen.height * 0.6f), true);
            GameAccountCahche.GetInstance().GameCacheInfo.width = (int)(Screen.width * 0.6f);
            GameAccountCahche.GetInstance().GameCacheInfo.height = (int)(Screen.height * 0.6f);
            IsChangeRatio = true;
        }
    }
    void OnGUI()
    {
        if (!ConstData.IsDrawAppearance)
        {
            return;
        }
        GUIStyle gui1 = new GUIStyle();
        gui1.normal.background = null;    //这是设置背景填充的  
        gui1.normal.textColor = new Color(1, 0.5f, 0);   //设置字体颜色的  
        gui1.fontSize = 40;        //当然，这是字体大小   
        //居中显示FPS
        GUI.Label(new Rect(Screen.width / 2 - 60, 0, 200, 200), "FPS: " + (int)m_FPS, gui1);
    }
}
