/*
 * Level asset holding a word with its answers and valid words as strings.
 */
using UnityEngine;
using System;

[Serializable]
public class GameLevel : ScriptableObject
{
	public string word;
	public string answers;
	public string validWords;
}
