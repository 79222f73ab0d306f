/*
 * Each frame, shows the bankrupt background while the user has zero coins. It starts the top bar's
 * looping blink once per drop to zero and hides it when coins return.
 */
using UnityEngine;

public class BankruptCoin : MonoBehaviour
{
	public GameObject Background;
	private bool IsShowBlink;

	void Update ()
	{
		if (UnitySlot.User.Coins.Equals (0L)) 
		{
			Background.SetActive(true);
			if(!IsShowBlink)
			{
				TopBar.Instance.ShowBlink(true);
				IsShowBlink = true;
			}
		} 
		else 
		{
			Background.SetActive(false);
			if(IsShowBlink)
			{
				TopBar.Instance.HideBlink();
				IsShowBlink = false;
			}
		}
	}
}
