/*
 * Info box for the double-up step: each prize label shows twice the current total win followed by
 * " ?". Two objects toggle between a waiting view and a loss view, and a forward win is shown the
 * same way as a win.
 */
using UnityEngine;

namespace Slots.Scripts.UI.Slots.Resident
{
	public class DoubleInfoBoxAnimator : UnitySlot.CharacterAnimator
	{
		[SerializeField]
		private GameObject waitForPlayer;

		[SerializeField]
		private GameObject showWhenLoss;

		[SerializeField]
		private UILabel[] winPrizes;

		public override void RiskWinForward()
		{
			RiskWinAnimate();
		}

		public override void RiskLoseAnimate()
		{
			waitForPlayer.SetActive(false);
			showWhenLoss.SetActive(true);
		}

		public override void RiskWinAnimate()
		{
			waitForPlayer.SetActive(true);
			showWhenLoss.SetActive(false);
		}

		private void DoubleNextStepMessage()
		{
			foreach (UILabel prizeLabel in winPrizes)
			{
				// With a total win of 150, each label reads the formatted 300 followed by " ?".
				prizeLabel.text = StringUtil.FormatMoney((ulong)UnitySlot.GameState.CurrentGame.TotalWinScore * 2uL) + " ?";
			}
		}

		public override void ResetState()
		{
			foreach (UILabel prizeLabel in winPrizes)
			{
				prizeLabel.text = StringUtil.FormatMoney((ulong)UnitySlot.GameState.CurrentGame.TotalWinScore * 2uL) + " ?";
			}
			waitForPlayer.SetActive(true);
			showWhenLoss.SetActive(false);
		}
	}
}
