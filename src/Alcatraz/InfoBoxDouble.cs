/*
 * Shows twice the current total win, formatted as money, as the doubling target and plays the risk
 * wait sound on enable; both message methods show the same value.
 */
using UnityEngine;
using UnitySlot;

namespace Alcatraz
{
	public class InfoBoxDouble : MonoBehaviour
	{
		public GameObject DoubleToText;
		public UILabel DoubleToValue;


        void OnEnable()
        {
            SoundManager.Instance.Play("risk:wait");
        }



		public void DoubleNextStepMessage()
		{
			ShowDouble((ulong)GameState.CurrentGame.TotalWinScore * 2);
		}

		public void DoubleMessage()
		{
			ShowDouble((ulong)GameState.CurrentGame.TotalWinScore * 2);
		}


		public void ShowDouble(ulong value)
		{
			DoubleToValue.text = StringUtil.FormatMoney(value);

			DoubleToText.SetActive(true);
			DoubleToValue.enabled = true;
		}
	}
}
