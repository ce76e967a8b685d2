using System;
using UnityEngine;

#pragma warning disable 414, 3021

/// <summary>
/// Row of the name table; bots take a first name, a last name or both.
/// </summary>
[Serializable]
public class NameData
{
	public int id { get; set; }

	public string FirstName { get; set; }

	public string LastName { get; set; }
}
