/*
 * Plain record for one rank: its score, experience and kill factors, text colour and size, and
 * battle rank.
 */
using System;
using UnityEngine;

#pragma warning disable 414, 3021

[Serializable]
public class RankData
{
    public int id { get; set; }

    public int RankScore { get; set; }

    public float RankExpPara { get; set; }

    public float RankKillPara { get; set; }
    public string WordColor { get; set; }
    public int WordSize { get; set; }
    public int BattleRank { get; set; }

}
