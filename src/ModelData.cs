/*
 * Holds one model record and lazily parses its comma-separated GradeID and SkinId strings into
 * integer lists, caching each on first call and returning the same list afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 414, 3021

[Serializable]
public class ModelData
{
	public int id { get; set; }

	public string Name { get; set; }

	public string Resouce { get; set; }

	public string GradeID { get; set; }

	public string TextureName { get; set; }

	public int Exp { get; set; }

	//累积可解锁的皮肤ID
	public string SkinId { get; set; }

    private List<int> GradeIdList = new List<int>();
    private List<int> SkinIdList = new List<int>();

    public List<int> GetGradeIdList()
    {
        if (this.GradeIdList.Count == 0)
        {
            // "2,4" gives [2, 4]; a null GradeID throws NullReferenceException and an empty one
            // throws FormatException.
            string[] gradeIdArray = this.GradeID.Split(new char[] { ',' });

            for (int i = 0; i < gradeIdArray.Length; i++)
            {
                this.GradeIdList.Add(int.Parse(gradeIdArray[i]));
            }
        }
        
        return this.GradeIdList;
    }

    public List<int> GetSkinIdList()
    {
        if (this.SkinIdList.Count == 0)
        {
            // Same parsing as GetGradeIdList, applied to SkinId.
            string[] skinIdArray = this.SkinId.Split(new char[] { ',' });

            for (int i = 0; i < skinIdArray.Length; i++)
            {
                this.SkinIdList.Add(int.Parse(skinIdArray[i]));
            }
        }

        return this.SkinIdList;
    }
}
