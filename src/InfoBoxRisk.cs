/*
 * Fills the double-up info box: both current labels show the total win formatted as money, the
 * second adding a word that agrees with the amount, and next shows double the win.
 */
using UnityEngine;
using UnitySlot;

public class InfoBoxRisk : MonoBehaviour
{
	[SerializeField] private UILabel current1;
	[SerializeField] private UILabel current2;
	[SerializeField] private UILabel next;

	[SerializeField] private WordEnding word;

	private double win { get { return GameState.CurrentGame.TotalWinScore; } }

	void Start()
	{
		if (word == null)
		{
			word = GetComponent<WordEnding>();
		}
	}

	public void DoubleNextStepMessage()
	{
		var winText = StringUtil.FormatMoney(win);
		current1.text = winText;
		next.text = StringUtil.FormatMoney(win*2);

		var ending = word.GetAgreedWord((ulong)win);
		current2.text = string.Format("{0} {1}", winText, ending);
	}
}
