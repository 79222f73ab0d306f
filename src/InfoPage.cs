/*
 * Writes paytable values to labels, recomputing them on enable, on start and on line-count or
 * max-bet messages.
 */
using UnitySlot;
using System.Collections.Generic;
using UnityEngine;

public class InfoPage : MonoBehaviour
{
	[SerializeField]
	private Info[] infoList;

	[System.Serializable]
	public class Info
	{
		public UILabel Label;
		public int Index;
		public int Coef;
		public bool dependLineCount;

		public List<int> reward;
	}

	public string GetInfoLabel(Info info)
	{
		int lineCount = GameState.CurrentGame.Lines;
		List<int> rewardList = info.reward;

		// Each reward is multiplied by Coef, and also by the line count when dependLineCount is
		// set. With Coef 2 and 10 lines, rewards 5, 10, 20, 50 become "100\n200\n400\n1000", with
		// no newline after the fourth entry.
		int coef = info.Coef * (info.dependLineCount ? lineCount : 1);

		string label = string.Empty;

		for (int i = 0; i < rewardList.Count; i++)
		{
			label += rewardList[i] * coef;
			if (i != 3) label += "\n";
		}

		return label;
	}

	void OnEnable()
	{
		Set();
	}
	void Start ()
	{
		Set();
	}

    void LinesMessage(int i)
	{
		Set();
	}

	void MaxBetMessage()
    {
		Set();
	}
	
	void Set ()
	{
		foreach (var info in infoList)
		{
			info.Label.text = GetInfoLabel(info);
		}
	}
}
