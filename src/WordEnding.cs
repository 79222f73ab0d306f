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


	/// <summary>
	/// Ending depends on the last digits: 1 gives end1 except 11, 111 and so on; 2–4 give end2
	/// except 12–14; all else gives end0. So 21→end1, 13→end0, 24→end2.
	/// </summary>
	private string Agree (ulong i)
	{
		ulong num = i % 10;

		switch (num)
		{
			case 1:
			{
				if (i % 100 != 11) return this.end1;
				break;
			}
			case 2:
			case 3:
			case 4:
			{
				var num2 = i % 100;
				if (num2 <= 20 && num2 >= 10) break;
				return this.end2;
			}
		}
		return this.end0;
	}
}
