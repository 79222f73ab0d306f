using System.Collections;
using UnityEngine;

namespace Island
{
	//======================================================================
	public class SBGLine : MonoBehaviour
	{
		public int	ID;

		public SBGManAnimator	ManAnimator;
		public UILabel			Score;

		//======================================================================
		private SuperBonusGame	SuperBonusGame;

		private bool IsLocked;

		//======================================================================
		private void OnEnable()
		{
			if(Score)
				Score.gameObject.SetActive(false);
		}

		//======================================================================
		private void Awake()
		{
			// The parent must exist in Awake, since both subscriptions and OnDestroy depend on it.
			SuperBonusGame	= GetComponentInParent<SuperBonusGame>();

			SuperBonusGame.EventLineSelected	+= OnLineSelected;
			SuperBonusGame.EventReset			+= OnReset;
		}

		//======================================================================
		private void OnDestroy()
		{
			SuperBonusGame.EventLineSelected	-= OnLineSelected;
			SuperBonusGame.EventReset			-= OnReset;
		}

		//======================================================================
		private void OnClick()
		{
			if(IsLocked)
				return;

			SuperBonusGame.LineSelected(ID);
		}

		//======================================================================
		private void OnReset()
		{
			IsLocked	= false;
			ManAnimator.gameObject.SetActive(ID == 0);
		}

		//======================================================================
		private void OnLineSelected(int line, bool win)
		{
			// Every line locks on any result, not only the picked one.
			IsLocked	= true;

			if(line == ID)
			{
				ManAnimator.gameObject.SetActive(true);

				if(win)
				{
					StartCoroutine(SetScore());
					ManAnimator.PlayWin();
				}
				else
				{
					ManAnimator.PlayFail();
				}
			}
			else
			{
				ManAnimator.gameObject.SetActive(false);
			}
		}

		//======================================================================
		private IEnumerator SetScore()
		{
			// Waits a second, shows the full coefficient, waits another second, then counts down.
			yield return new WaitForSeconds(1f);

			Score.gameObject.SetActive(true);
			var fullCount = UnitySlot.GameState.BonusGame.Coef;
			Score.text = fullCount.ToString();
			yield return new WaitForSeconds(1f);
			// Spreads the countdown over about one second: a coefficient of 4 gives four ticks
			// 0.25 s apart and adds 4 × Bet × Lines in total.
			float time = 1f / fullCount;
			while(fullCount > 0)
			{
				fullCount--;
				Score.text = fullCount.ToString();
				UnitySlot.SoundManager.Instance.Play("move:num:bns");
				CommonHelper.SlotMenuInfoBar.Win += (ulong)(UnitySlot.GameState.CurrentGame.Bet * UnitySlot.GameState.CurrentGame.Lines);
				yield return new WaitForSeconds(time);
			}
		}
	}
}
