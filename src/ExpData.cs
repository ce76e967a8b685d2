/*
 * Plain record mapping a level to its experience value, by id.
 */
using System;
using UnityEngine;

#pragma warning disable 414, 3021

[Serializable]
public class ExpData
{
	public int id { get; set; }

	public int Level { get; set; }

	public int Exp { get; set; }
}
