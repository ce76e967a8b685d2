/*
 * Plain record tying an experience range, ExpMin to ExpMax, to a body size, eaten reward, move
 * speed, mass, camera size and bounciness.
 */
using System;
using UnityEngine;

#pragma warning disable 414, 3021

[Serializable]
public class RoleData
{
    public int id { get; set; }
    public int ExpMin { get; set; } // 气血区间最小值
    public int ExpMax { get; set; } // 气血区间最大值
    public float Size { get; set; } // 大小
    public int EatenExp { get; set; } // 被吞噬后增加的气血
    public int MoveSpeed { get; set; } // 移速（速度）
    public float Mass { get; set; } // 体积
    public int CameraSize { get; set; } // 摄像机视野
    public int Bounciness { get; set; } // 反弹
}
