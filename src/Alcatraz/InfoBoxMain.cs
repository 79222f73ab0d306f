/*
 * Keeps one info element visible at a time, switching on spin, win and bonus messages; ResetState
 * hides all four and stops any pending timer. SpinCompleteMessage flags a pending super game, and
 * the next OnEnable uses that flag to show the risk prompt when there is a win.
 */
using UnityEngine;
using UnitySlot;
using System;

namespace Alcatraz
{
	public class InfoBoxMain : MonoBehaviour
	{
		[SerializeField]
		private GameObject bonusInfo;
		[SerializeField]
		private GameObject playToCredits;
		[SerializeField]
		private GameObject riskText;
		[SerializeField]
		private GameObject winLineInfo;
		[SerializeField]
		private UILabel lineNumberLabel;
		[SerializeField]
		private UILabel lineScoreLabel;

		private bool bonus;
        private ExecuteOnTime timer;

		void OnEnable()
		{
			SoundManager.Instance.Stop("bonus:back");
			SoundManager.Instance.Stop("superbonus:back");
			SoundManager.Instance.Stop("risk:wait");
			ResetState();
			// The flag is cleared after use, so only the first enable after a bonus can show the
			// risk prompt.
			if (bonus && GameState.CurrentGame.TotalWinScore > 0)
			{
				ShowTakeOrWin();
			}
			else
			{
				ShowSprite();
			}
			bonus = false;
		}

		private void ShowTakeOrWin()
		{
			ResetState();
			riskText.SetActive(true);
		}

		private void ShowSprite()
		{
			ResetState();
			playToCredits.SetActive(true);
		}

		public void DoubleMessage()
		{
			ShowSprite();
		}

		private void ResetState()
		{
			bonusInfo.SetActive(false);
			riskText.SetActive(false);
			winLineInfo.SetActive(false);
			playToCredits.SetActive(false);

			if (timer != null)
				timer.Stop();
		}

		private void BonusMessage()
		{
			SoundManager.Instance.Play("main:bonus:start");
			ResetState();
			bonusInfo.SetActive(true);
		}

		public void WinMessage(WMWinInfo info)
		{
			ResetState();
            winLineInfo.SetActive(true);
			lineNumberLabel.text = info.line.ToString();
			lineScoreLabel.text = StringUtil.FormatMoney(info.amount);
            // For bonus game avoid this
			if (GameState.CurrentGame.CurrentSuperGames.Count == 0)
			{
				// After one second the line info gives way to the risk prompt; a later ResetState
				// stops this timer before it fires.
				timer = this.gameObject.AddDelayedActionToObject(new TimeSpan(0, 0, 1), (s,e) =>
				{
					ShowTakeOrWin();
				});
			}
		}

		public void SpinMessage()
		{
			ShowSprite();
		}

		private void SpinStartMessage()
		{
			ShowSprite();
		}

		private void SpinCompleteMessage()
		{
			if (GameState.CurrentGame.CurrentSuperGames.Count > 0)
			{
				bonus = true;
			}
			else
			{
				ShowSprite();
			}
		}

	}
}
