/*
 * Plain record for one skin: the model it belongs to, its type and unlock method with required
 * amount, display text and image resources, a scale range, colours, a tip and a rank.
 */
using System;
using UnityEngine;

#pragma warning disable 414, 3021

[Serializable]
public class SkinData
{
	public int id { get; set; }

	public int Model { get; set; }

	//皮肤类型
	public int Type { get; set; }

	//解锁方式
	public int UnlockType { get; set; }

	//解锁数量
	public int Num { get; set; }

	public string Name { get; set; }

	public string Desc { get; set; }

	public string Resource { get; set; }

	//皮肤图标
	public string ImageResource { get; set; }

	//最小缩放
	public float MinScale { get; set; }

	//最大缩放
	public float MaxScale { get; set; }

	public string NameColor { get; set; }

	//光晕颜色
	public string EffectColor { get; set; }

	//皮肤提示
	public string SkinTips { get; set; }

 
	public int Rank { get; set; }
}
