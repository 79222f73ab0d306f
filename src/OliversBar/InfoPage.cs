/*
 * Fills each configured label with a column of values from RewardInfo, scaled by the entry's Coef
 * and, when dependLineCount is set, by the active line count. The labels are refilled on start, on
 * re-enable and on every bet, max-bet or lines message.
 */
using System;
using System.Linq;
using UnityEngine;
using UnitySlot;

namespace OliversBar
{
    public class InfoPage : MonoBehaviour
    {
        [SerializeField]
        Info[] infoList;
        private RewardInfo rewardInfo;

        /// <summary>
        /// On the first enable rewardInfo is still null, so it is only created here and Start does
        /// the first fill; later enables refill directly.
        /// </summary>
        void OnEnable()
        {
            if (rewardInfo == null)
                rewardInfo = new RewardInfo();
            else
                Set();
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

        private void Set()
        {
            int currentBet = 1;
            int linesCount = GameState.CurrentGame.Lines;
            foreach (var info in infoList)
            {
                // The bet factor is fixed at 1. Example: Coef 2 with dependLineCount and 9 lines
                // gives 2 * 1 * 9 = 18 as the multiplier passed to GetInfoLabel.
                info.Label.text = rewardInfo.GetInfoLabel(info.Index, info.Coef * currentBet * (info.dependLineCount ? linesCount : 1));
            }
        }

        [Serializable]
        public class Info
        {
            public UILabel Label;
            public int Index;
            public int Coef;
            public bool dependLineCount;
        }
    }
}
