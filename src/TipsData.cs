/*
 * Plain serializable record of one tip message, keyed by id; all fields are settable properties
 * with no logic.
 */
using System;
using UnityEngine;

#pragma warning disable 414, 3021

[Serializable]
public class TipsData
{
    public int id { get; set; }

    public int Type { get; set; }   //消息类型

    public int Num { get; set; }    //消息数量

    public int GameType { get; set; }   //消息来源类型

    public string Desc { get; set; }    //描述

}
