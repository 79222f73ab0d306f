/*
 * Keeps the most recent bets, at most maxSize, as strings, and saves them to GamePrefs under
 * savedLastBets as one comma-joined value after each Add. loadLastBets appends the stored entries
 * to the list, and the static sumSavedBets totals them.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

class BetsList
{
	private List<string> list;

	int maxSize;

	public BetsList (int maxSize)
	{
		this.maxSize = maxSize;
		list = new List<string> (maxSize);
	}

	public void loadLastBets()
	{
		// A missing key yields "0", so a first load adds one zero bet.
		string savedBets = GamePrefs.GetString ("savedLastBets", "0");
		if (!savedBets.Equals(string.Empty))
		{
			string[] bets = savedBets.Split(',');
			foreach(string  bet in bets)
			{
				list.Add(bet);
			}
		}
	}

	private void saveLastBets ()
	{
		string betList = String.Join(",", list.ToArray());
		if (betList.Equals (string.Empty))
			GamePrefs.Add ("savedLastBets", "1");
		else
			GamePrefs.Add ("savedLastBets", betList);
	}

	public static int sumSavedBets()
	{
		int sum = 0;

		string savedBets = GamePrefs.GetString ("savedLastBets", "1");
		if (!savedBets.Equals(string.Empty))
		{
			string[] bets = savedBets.Split(',');
			foreach(string bet in bets)
				sum += int.Parse(bet);
		}
		// A zero total is reported as 1: stored "0" gives 1, while "10,20,30" gives 60.
		return sum == 0 ? 1 : sum;
	}

	public void Add(int bet)
	{
		// With maxSize 3 and [10,20,30], adding 40 drops the oldest entry, leaving [20,30,40].
		if(list.Count == maxSize)
			list.RemoveAt(0);			           	
		list.Add(bet.ToString());
		saveLastBets ();
	}

	public int Size()
	{
		return list.Count;
	}
}
