/*
 * Plain record for one food path: resource name, owning map id, time and maximum amount.
 */
using System;
using UnityEngine;

#pragma warning disable 414, 3021

[Serializable]
public class FoodPathData
{
	public int id { get; set; }

	public string Resource { get; set; }

	public int MapId { get; set; }

	public int Time { get; set; }

	public int MaxMount { get; set; }
}
