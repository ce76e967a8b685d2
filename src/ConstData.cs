using System.Collections.Generic;
using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Game-wide ID ranges, resource node paths, flags and small conversion helpers.
/// </summary>
public class ConstData
{
    public enum AIType
    {
        Murder = 1, //残暴型
        Explore, //探索型
        Achievement, //成就型
        Social, //社交型
    }

    public enum GameMode
    {
        Solo = 0,   //单人体验
        Normal = 1, //普通竞技
        Chicken = 2,//大逃杀
    }

    /// <summary> 角色Key起始ID </summary>
    public static int RoleStartID = 2001;

    /// <summary> 角色Key结束ID </summary>
    public static int RoleEndID = 2200;

    /// <summary> 角色吃东西的特效 </summary>
    public static int EatEffectStartID = 3001;

    /// <summary> 角色吃东西的特效 </summary>
    public static int EatEffectEndID = 3200;

    /// <summary> 尾巴的Key 起始ID </summary>
    public static int TailEffectStartID = 4001;

    /// <summary> 尾巴的Key 结束ID </summary>
    public static int TailEffectEndID = 4200;

    /// <summary> 碎片的ID </summary>
    public static int FragmentationID = 9999;

    /// <summary> 商店皮肤盒子的预制体 </summary>
    public static string SkinPrefab = "Prefab/UI_Store_Item";

    /// <summary> 所有角色的（蒙皮）根节点 </summary>
    public static string ModelSkin = "Character/Character_mesh/Skin";

    /// <summary> 角色尾巴的特效子节点 </summary>
    public static string TailEffect = "Character/FX_move";

    /// <summary> 角色嘴的吃东西的特效子节点 </summary>
    public static string MouthEffect = "Character/FX_eat";

    /// <summary> 角色的吃东西的碰撞范围的物体子节点  </summary>
    public static string EatArea = "Character/EatBox";

    /// <summary> 角色的战斗力未知以上的标记子节点 </summary>
    public static string LabelSign = "Character/LabelSign";

    /// <summary> 背景音乐的文件目录 </summary>
    public static string MusicPath = "Music/";

    /// <summary> 音效的文件目录 </summary>
    public static string SoundPath = "Sound/";

    /// <summary> 角色姓名的预制体路径 </summary>
    public static string HeadPath = "Character/TitleName";

    /// <summary> Login场景UI的Canvas节点路径 </summary>
    public static string UICanvas = "Canvas/Panel";

    /// <summary> 背景音乐与音效类型 </summary>
    public enum MusicType
    {
        /// <summary> 背景音乐 </summary>
        Music_BackGround = 1,

        /// <summary> 其他音效 </summary>
        Sound_Click1 = 2,

        /// <summary> 房间界面的开始游戏的音效 </summary>
        Sound_Start = 3,

        /// <summary> 等级提升的界面的音效 </summary>
        Sound_LeverUp = 4,

        /// <summary> 死亡的音效 </summary>
        Sound_End = 5,

        /// <summary> 咬东西的音效 </summary>
        Sound_Bite = 6,

        /// <summary> 角色碰撞的音效 </summary>
        Sound_Collision = 7,
    };

    public enum TipsTextType
    {
        /// <summary> 显示大厅加载界面的TIP的类型 </summary>
        LoadText = 1,

        /// <summary> 显示玩家击杀其他玩家的TIP的类型 </summary>
        Kill = 2,

        /// <summary> 显示玩家被击杀的TIP的类型 </summary>
        Killed = 3,
    };

    /// <summary> 角色倒计时时间 </summary>
    public static float KillTime = 4;

    /// <summary> 角色尾巴的不同ID范围 </summary>
    public enum SkinType
    {
        /// <summary> 皮肤范围 </summary>
        ModelSkin = 1,

        /// <summary> 裙子范围 </summary>
        Tail = 2,

        /// <summary> 嘴巴特效范围 </summary>
        Mouth = 3,
    }

    /// <summary> 解锁类型 </summary>
    public enum UnlockType
    {
        /// <summary> 金币获取 </summary>
        Gold = 1,

        /// <summary> 段位解锁 </summary>
        Grad = 2,

        /// <summary> 花钱购买 </summary>
        Buy = 3,

        /// <summary> 成就解锁 </summary>
        Achievement = 4,

        /// <summary> 默认使用 </summary>
        DefaultUse = 5,

        /// <summary> 限时 </summary>
        Timer = 6,

        /// <summary> 观看广告 </summary>
        LookAdvertising = 7,

        /// <summary> 免广告 </summary>
        NoAds = 8,

        /// <summary> 击杀数 </summary>
        KillCount = 9,

        /// <summary> 总吞噬数 </summary>
        GrossPts = 10,

        /// <summary>  总胜利数 </summary>
        WinCount = 11,
    };

    /// <summary>吃蘑菇之后获得小蘑菇的ID</summary>
    public static int EatID = 5;

    /// <summary>是否使用SDK</summary>
    public static bool IsUseSDK = true;

    /// <summary> 调试模拟器的时候启用，真机必须设置为FALSE</summary>
    public static bool IsDebug = false;

    /// <summary> UI_LoginScene是否会绘制角色装扮（多人测试专用） </summary>
    public static bool IsDrawAppearance = false;

    /// <summary> 安卓自动请求广告次数 </summary>
    public static int AutoADSRequestNum = 2;

    public static int FoodRebornTime = 4;

    /// <summary>
    /// Expects at least eight hex digits in RRGGBBAA order with no '#'; "FF800080" gives (1, 0.502,
    /// 0, 0.502). A shorter string throws.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        byte br = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte bg = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte bb = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        byte ba = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
        float r = br / 255f;
        float g = bg / 255f;
        float b = bb / 255f;
        float a = ba / 255f;
        return new Color(r, g, b, a);
    }

    /// <summary> 世界坐标转UI坐标 </summary>
    public static Vector3 WorldToUIPoint(Canvas canvas, Transform worldGo)
    {
        // Projects through the main camera to the screen, then back through the canvas camera, so
        // the canvas must have a worldCamera; z comes from the canvas's own anchored position.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(worldGo.position);
        Vector3 worldPos = canvas.worldCamera.ScreenToWorldPoint(screenPos);
        return new Vector3(worldPos.x, worldPos.y, canvas.GetComponent<RectTransform>().anchoredPosition3D.z);
    }

    /// <summary> 多重概率来随机 </summary>
    public static int GetRandomIndex(params int[] muls)
    {
        List<MinAndMax> lst = new List<MinAndMax>(muls.Length);
        for (int i = 0; i < muls.Length; i++)
        {
            int min = 0, max = 0;
            for (int j = 0; j < i; j++)
            {
                min += muls[j];
            }

            max = min + muls[i];
            lst.Add(new MinAndMax(min, max));
        }

        // The upper bound is exclusive for ints, so the roll is 1 to 100.
        int select = UnityEngine.Random.Range(1, 101);
        foreach (var group in lst)
        {
            if (select >= group.min && select <= group.max)
            {
                return lst.IndexOf(group);
            }
        }

        return -1;
    }

    private struct MinAndMax
    {
        public int min;
        public int max;

        public MinAndMax(int min, int max)
        {
            this.min = min;
            this.max = max;
        }
    }

    /// <summary> 分割为3D坐标轴数据（逗号分割） </summary>
    public static Vector3 Str2Vector3(string str)
    {
        // Needs at least three comma-separated numbers; any extras are ignored, and the decimal
        // point is '.' whatever the device's culture.
        string[] parts = str.Split(',');
        return new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
    }
}
