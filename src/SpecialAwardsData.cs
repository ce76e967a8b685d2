/*
 * Plain record for a timed special award: opening condition, duration and awards id.
 */
using System;
using UnityEngine;

#pragma warning disable 414, 3021

[Serializable]
public class SpecialAwardsData
{
	public int id { get; set; }

	//开启条件
	public int OpenCondition { get; set; }

	//持续时间
	public int Time { get; set; }

	//提供的双倍数与概率
	public int AwardsID { get; set; }
}
