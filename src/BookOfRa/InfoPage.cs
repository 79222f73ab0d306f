/*
 * Fills the paytable page with payouts from RewardInfo for a bet of 1 and the current line count.
 * It refreshes on start, on later enables and on bet, max-bet and line changes.
 */
using UnityEngine;
using UnitySlot;

namespace BookOfRa {

    public class InfoPage : MonoBehaviour {
        
        [SerializeField] private UILabel oneTwoThree;
        [SerializeField] private UILabel fourFive;
        [SerializeField] private UILabel six;
        [SerializeField] private UILabel seven;
        [SerializeField] private UILabel eight;
        [SerializeField] private UILabel nine;
        [SerializeField] private UILabel scatter;

        private RewardInfo rewardInfo;

        void OnEnable() {
            // The first OnEnable runs before Start and only creates rewardInfo, which Start then
            // uses; later enables refresh the labels directly.
            if(rewardInfo == null) {
                rewardInfo = new RewardInfo();
            } else {
                Set();
            }
        }

        void Start() {
            Set();
        }

        void BetMessage(int i) {
            Set();
        }

        void MaxBetMessage(int i) {
            Set();
        }

        void LinesMessage(int i) {
            Set();

        }

        void Set() {
            int bet = 1;
            int lines = GameState.CurrentGame.Lines;

            // Symbols 1 to 3 and 4 to 5 share payout tables, so one symbol stands for each group;
            // 10 is the scatter, whose values are also multiplied by the line count.
            oneTwoThree.text = rewardInfo.GetInfoLabel(1, bet, lines);
            fourFive.text = rewardInfo.GetInfoLabel(4, bet, lines);
            six.text = rewardInfo.GetInfoLabel(6, bet, lines);
            seven.text = rewardInfo.GetInfoLabel(7, bet, lines);
            eight.text = rewardInfo.GetInfoLabel(8, bet, lines);
            nine.text = rewardInfo.GetInfoLabel(9, bet, lines);
            scatter.text = rewardInfo.GetInfoLabel(10, bet, lines);
        }
    }
}
