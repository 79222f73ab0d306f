/*
 * Fills the paytable labels with payout values from RewardInfo. The labels are refreshed on
 * enable, on Start, and on bet, max-bet and lines messages. The bet is fixed at 1, so the values
 * are per unit, and the arrays ending in 2 show doubled values. Only scatter payouts depend on the
 * current line count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Slots.Scripts.UI.Slots.Dolphins {
    public class InfoPage : MonoBehaviour {
		[SerializeField] private UILabel[] scatter,
			dolphin,
			scatAndCrab,
			scatAndCrab2,
			seaHorse,
			seaHorse2,
			fishes,
			fishes2,
			AK,
			AK2,
			QJ10,
			QJ102,
			NINE,
			NINE2;

		private RewardInfo rewardInfo;

		#region Unity event functions

		/// <summary>
		/// Set needs rewardInfo, so the first enable only creates it, and Start, which Unity runs
		/// after the first OnEnable, does the first fill. Later enables refill directly.
		/// </summary>
		private void OnEnable() {
			if (rewardInfo == null) {
				rewardInfo = new RewardInfo();
			}
			else {
				Set();
			}
		}

        private void Start()
        {
            Set();
        }

        private void BetMessage(int i) {
			Set();
		}

		private void MaxBetMessage(int i) {
			Set();
		}

		private void LinesMessage(int i) {
			Set();
		}

		private void Set() {
			var bet = 1;
			var lines = UnitySlot.GameState.CurrentGame.Lines;

			// The symbol ids must be keys in RewardInfo's table, otherwise the lookup throws.
			SetValues(rewardInfo.GetInfoLabel(11, bet, lines), dolphin);
			SetValues(rewardInfo.GetInfoLabel(12, bet, lines), scatAndCrab);
			SetValues(rewardInfo.GetInfoLabel(12, bet * 2, lines), scatAndCrab2);
			SetValues(rewardInfo.GetInfoLabel(DolphinsHelper.SCATTER_SYMBOL, bet, lines), scatter);
			SetValues(rewardInfo.GetInfoLabel(9, bet, lines), seaHorse);
			SetValues(rewardInfo.GetInfoLabel(9, bet * 2, lines), seaHorse2);
			SetValues(rewardInfo.GetInfoLabel(8, bet, lines), fishes);
			SetValues(rewardInfo.GetInfoLabel(8, bet * 2, lines), fishes2);
			SetValues(rewardInfo.GetInfoLabel(6, bet, lines), AK);
			SetValues(rewardInfo.GetInfoLabel(6, bet * 2, lines), AK2);
			SetValues(rewardInfo.GetInfoLabel(4, bet, lines), QJ10);
			SetValues(rewardInfo.GetInfoLabel(4, bet * 2, lines), QJ102);
			SetValues(rewardInfo.GetInfoLabel(1, bet, lines), NINE);
			SetValues(rewardInfo.GetInfoLabel(1, bet * 2, lines), NINE2);
		}

		/// <summary>
		/// Writes values and labels pairwise up to the shorter of the two; with 3 values and 4
		/// labels, the fourth label keeps its old text.
		/// </summary>
		private void SetValues(IList<long> values, UILabel[] labels) {
			if (values == null || labels == null) {
				return;
			}

			for (var i = 0; i < values.Count && i < labels.Length; i++) {
				labels[i].text = values[i].ToString();
			}
		}
		#endregion
	}
}
