/*
 * Plain record pairing a multiplier count with its probability, by id.
 */
using System;
using UnityEngine;

#pragma warning disable 414, 3021

[Serializable]
public class ContinueAwardsData
{
	public int id { get; set; }

	public int MultipleTimes { get; set; }

	public int Probability { get; set; }
}
