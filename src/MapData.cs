/*
 * Holds one map record: prefab path, timings, unlock rule, camera and character start strings, and
 * comma-separated id lists. The getters parse those lists once and then return the same cached
 * instances, so a caller that edits a returned list or map changes it for later callers.
 * CreateGame draws a random GetPosList entry as its StartPositionData key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 414, 3021

[Serializable]
public class MapData
{
    public int id { get; set; }

    public string MapPath { get; set; }

    public string Name { get; set; }

    public string PosId { get; set; }

    public int RebornRadius { get; set; }

    public string RebornPosition { get; set; }

    public string MapResource { get; set; }

    public int Use { get; set; }

    //食物路径
    public string FoodPath { get; set; }

    public int MapTime { get; set; }

    public int SoloTime { get; set; }

    //解锁方式
    public int UnlockType { get; set; }

    //解锁类型数值
    public int UnlockNum { get; set; }

    public string CameraStartP { get; set; }

    public string CameraStartR { get; set; }

    public string CharacterStart { get; set; }

    public int BattleTime { get; set; }

    public string Botstype { get; set; }

    public string BotTypeNum { get; set; }

    private int AITotal;             // AI总数
    private List<int> PosList = new List<int>();
    private List<int> PathList = new List<int>();
    private Dictionary<int, int> AITotalDic = new Dictionary<int, int>();

    public List<int> GetPosList()
    {
        // Parses on first call: PosId "3,7,9" gives [3, 7, 9]. A non-numeric or empty entry makes
        // int.Parse throw FormatException.
        if (this.PosList.Count == 0)
        {
            string[] posIdArray = PosId.Split(new char[] { ',' });
            for (int i = 0; i < posIdArray.Length; i++)
            {
                this.PosList.Add(int.Parse(posIdArray[i]));
            }
        }

        return this.PosList;
    }

    public List<int> GetPathList()
    {
        // FoodPath "1,2" gives [1, 2]; the list is built once and then reused.
        if (this.PathList.Count == 0)
        {
            string[] pathIdArray = FoodPath.Split(new char[] { ',' });
            for (int i = 0; i < pathIdArray.Length; i++)
            {
                this.PathList.Add(int.Parse(pathIdArray[i]));
            }
        }

        return this.PathList;
    }

    public Dictionary<int, int> GetAITotalDic()
    {
        // Type ids in Botstype pair with counts at the same index in BotTypeNum. A duplicate type
        // makes Add throw after earlier pairs are stored, and since the map is then non-empty,
        // later calls return it partly filled.
        if (this.AITotalDic.Count == 0)
        {
            string[] botTypeArray = Botstype.Split(new char[] { ',' });
            string[] botTypeNumArray = BotTypeNum.Split(new char[] { ',' });
            for (int i = 0; i < botTypeArray.Length; i++)
            {
                this.AITotalDic.Add(int.Parse(botTypeArray[i]), int.Parse(botTypeNumArray[i]));
                this.AITotal += int.Parse(botTypeNumArray[i]);
            }
        }

        return this.AITotalDic;
    }

}
