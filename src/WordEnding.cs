/*
 * Appends one of three endings by the last digits: 1 but not 11 gives end1, 2 to 4 outside 10 to
 * 20 gives end2, anything else end0; e.g. 21 gives end1, 13 end0.
 */
using UnityEngine;

public class WordEnding : MonoBehaviour
{
	[SerializeField]
	private string baseWord;
	[SerializeField]
	private string end0;
	[SerializeField]
	private string end1;
	[SerializeField]
	private string end2;

	public string GetAgreedWord(ulong i)
	{
		return baseWord + Agree(i);
	}


	private string Agree (ulong i)
	{
		ulong lastDigit = i % 10;

		switch (lastDigit)
		{
			case 1:
			{
				if (i % 100 != 11) return end1;
				break;
			}
			case 2:
			case 3:
			case 4:
			{
				var lastTwoDigits = i % 100;
				if (lastTwoDigits <= 20 && lastTwoDigits >= 10) break;
				return end2;
			}
		}
		return end0;
	}
}
