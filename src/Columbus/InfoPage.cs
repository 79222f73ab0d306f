/*
 * Shows paytable payouts at a bet of one for symbols 1, 3, 6, 7, 8 and 9, using RewardInfo and the
 * current line count. Each message handler ignores its argument and just refreshes the labels.
 */
using System;
using UnityEngine;
using UnitySlot;

namespace Columbus
{
	public class InfoPage : MonoBehaviour
	{
		[SerializeField] private UILabel oneTwo;
		[SerializeField] private UILabel threeFourFive;
		[SerializeField] private UILabel six;
		[SerializeField] private UILabel seven;
		[SerializeField] private UILabel eight;
		[SerializeField] private UILabel nine;
		
		private RewardInfo rewardInfo;
		
		/// <summary>
		/// Unity runs OnEnable before Start, so the first enable only creates RewardInfo and Start
		/// fills the labels; later enables refresh them.
		/// </summary>
		private void OnEnable()
		{
			if(rewardInfo == null)
				rewardInfo = new RewardInfo();
			else
				Set();
		}
		
		private void Start()
		{
			Set();
		}
		
		private void BetMessage(Int32 i)
		{
			Set();
		}
		
		private void MaxBetMessage(Int32 i)
		{
			Set();
		}
		
		private void LinesMessage(Int32 i)
		{
			Set();
		}

		private void Set()
		{
			const Int32 bet = 1;
			Int32 lines = GameState.CurrentGame.Lines;
			
			oneTwo.text = rewardInfo.GetInfoLabel(1, bet, lines);
			threeFourFive.text = rewardInfo.GetInfoLabel(3, bet, lines);
			six.text = rewardInfo.GetInfoLabel(6, bet, lines);
			seven.text = rewardInfo.GetInfoLabel(7, bet, lines);
			eight.text = rewardInfo.GetInfoLabel(8, bet, lines);
			nine.text = rewardInfo.GetInfoLabel(9, bet, lines);
		}
	}
}
