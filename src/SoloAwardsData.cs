/*
 * Plain record giving, per map id, a rate and a required AI count.
 */
using System;
using UnityEngine;

#pragma warning disable 414, 3021

[Serializable]
public class SoloAwardsData
{
	public int id { get; set; }

	//地图Id
	public int MapId { get; set; }

	public int Rate { get; set; }

	//满足条件的AI数量
	public int GradesNum { get; set; }
}
