/*
 * Fills a paytable page with payout text for each listed symbol, plus a second set of labels with
 * the doubled payouts for six of them. All text comes from one RewardInfo instance, which is built
 * on the first enable and queried with a fixed bet of 1 and the current game's line count. Set
 * rebuilds every label. It runs at Start, on later enables, and on the bet, max-bet and lines
 * messages, so the page keeps up with changes to the line count.
 */
using UnitySlot;

namespace LuckyLady
{
	public class InfoPage : UnityEngine.MonoBehaviour
	{
		[UnityEngine.SerializeField] private UILabel one;
		[UnityEngine.SerializeField] private UILabel two;
		[UnityEngine.SerializeField] private UILabel five;
		[UnityEngine.SerializeField] private UILabel seven;
		[UnityEngine.SerializeField] private UILabel nine;
		[UnityEngine.SerializeField] private UILabel ten;
		[UnityEngine.SerializeField] private UILabel twelwe;
		[UnityEngine.SerializeField] private UILabel scatter;

		[UnityEngine.SerializeField] private UILabel oneX2;
		[UnityEngine.SerializeField] private UILabel twoX2;
		[UnityEngine.SerializeField] private UILabel fiveX2;
		[UnityEngine.SerializeField] private UILabel sevenX2;
		[UnityEngine.SerializeField] private UILabel nineX2;
		[UnityEngine.SerializeField] private UILabel tenX2;

		private RewardInfo rewardInfo;

		private void OnEnable()
		{
			// The first enable only creates the helper, because Start runs after it and calls Set;
			// later enables refresh the labels directly.
			if (rewardInfo == null)
			{
				rewardInfo = new RewardInfo();
			}
			else
			{
				Set();
			}
		}

		void Start()
		{
			Set();
		}

		void BetMessage(int i)
		{
			Set();
		}

		void MaxBetMessage(int i)
		{
			Set();
		}

		void LinesMessage(int i)
		{
			Set();
		}

		void Set()
		{
			// The bet stays 1 whatever the player bets, so the labels show per-unit payouts; the
			// message handlers ignore their int argument.
			int bet = 1;
			int line = GameState.CurrentGame.Lines;
			one.text = rewardInfo.GetInfoLabel(1, bet, line);
			two.text = rewardInfo.GetInfoLabel(2, bet, line);
			five.text = rewardInfo.GetInfoLabel(5, bet, line);
			seven.text = rewardInfo.GetInfoLabel(7, bet, line);
			nine.text = rewardInfo.GetInfoLabel(9, bet, line);
			ten.text = rewardInfo.GetInfoLabel(10, bet, line);
			twelwe.text = rewardInfo.GetInfoLabel(12, bet, line);
			scatter.text = rewardInfo.GetInfoLabel(13, bet, line);

			oneX2.text = rewardInfo.GetX2InfoLabel(1, bet, line);
			twoX2.text = rewardInfo.GetX2InfoLabel(2, bet, line);
			fiveX2.text = rewardInfo.GetX2InfoLabel(5, bet, line);
			sevenX2.text = rewardInfo.GetX2InfoLabel(7, bet, line);
			nineX2.text = rewardInfo.GetX2InfoLabel(9, bet, line);
			tenX2.text = rewardInfo.GetX2InfoLabel(10, bet, line);
		}
	}
}
