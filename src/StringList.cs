/*
 * Serializable wrapper whose Add, Contains and Clear forward to its public List of strings.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StringList
{
	[SerializeField]
	public List<string> List = new List<string>();

	public void Add(string elem)
	{
		this.List.Add(elem);
	}

	public bool Contains(string elem)
	{
		return this.List.Contains(elem);
	}

	public void Clear()
	{
		this.List.Clear();
	}
}
