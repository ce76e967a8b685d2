/*
 * Plain record holding one name colour string, keyed by id.
 */
using System;
using UnityEngine;

#pragma warning disable 414, 3021

[Serializable]
public class NameColorData
{
    public int id { get; set; }

    public string NameColor { get; set; }

}
