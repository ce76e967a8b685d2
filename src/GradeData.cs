/*
 * Holds one grade record and lazily turns its parallel comma lists BotType and BotTypeNum into a
 * type-to-count map plus a running total, both cached after the first call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 414, 3021

[Serializable]
public class GradeData
{
    public int id { get; set; }                 // 会员ID
    public int ValueMin { get; set; }           // 消耗气血值最小值
    public int ValueMax { get; set; }           // 消耗气血值最大值
    public string Name { get; set; }             // 会员名称
    public string Resource { get; set; }         // 图标资源
    public int AILevel { get; set; }            // AI难度等级
    public int MapID { get; set; }              // 地图ID
    public string BotType { get; set; }          // AI类型
    public string BotTypeNum { get; set; }       // AI类型数目
    public string ExpColor { get; set; }       // 气血颜色

    private int AITotal = 0;      // AI总数
    private Dictionary<int, int> AITotalDic = new Dictionary<int, int>();


    public Dictionary<int, int> GetAITotalDic()
    {
        // Parallel lists: "1,2" with "3,5" gives {1: 3, 2: 5} and AITotal 8. A repeated type makes
        // Add throw, and a BotTypeNum with fewer entries throws IndexOutOfRangeException.
        if (this.AITotalDic.Count == 0)
        {
            string[] botTypeArray = BotType.Split(new char[] {','});
            string[] botTypeNumArray = BotTypeNum.Split(new char[] { ',' });
            for (int i = 0; i < botTypeArray.Length; i++)
            {
                this.AITotalDic.Add(int.Parse(botTypeArray[i]), int.Parse(botTypeNumArray[i]));
                this.AITotal += int.Parse(botTypeNumArray[i]);
            }
        }

        return this.AITotalDic;
    }

    public int GetAITotal()
    {
        // A zero total triggers the parse; if every count is zero the map is already filled, the
        // call returns it unchanged and the total stays 0.
        if (this.AITotal == 0)
        {
            this.GetAITotalDic();
        }
        return this.AITotal;
    }
}
