/*
 * Serializable pair of a keyword string and an integer symbol.
 */
using System;

[Serializable]
public class BonusGameData
{
	public string Keyword;
	public int Symbol;
}
