/*
 * Holds a per-symbol payout table and renders it as multi-line text scaled by a coefficient.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sharky {
    public class RewardInfo
    {
        /// <summary>
        /// Payout multipliers for symbol ids 1 to 12, largest first.
        /// </summary>
        readonly Dictionary<int, List<int>> scoreRatio;
        readonly Dictionary<int, string> labels;

        public RewardInfo()
        {
            scoreRatio = new Dictionary<int, List<int>>
            {
                {1, new List<int>{200,  50,  10}},
                {2, new List<int>{200,  50,  10}},
                {3, new List<int>{100,  25,   5}},
                {4, new List<int>{100,  25,   5}},
                {5, new List<int>{100,  25,   5}},
                {6, new List<int>{100,  25,   5,  2}},
                {7, new List<int>{500, 100,  15}},
                {8, new List<int>{500, 100,  15}},
                {9, new List<int>{5000, 500, 100, 5}},
                {10, new List<int>{1000, 200,  25}},
                {11, new List<int>{1000, 200,  25}},
                {12, new List<int>{500,   20,   5,  2}}
            };
        }

        /// <summary>
        /// Multiplies each of the symbol's ratios by coef and joins the results with line breaks;
        /// symbol 6 with coef 2 gives "200\n50\n10\n4". An id without an entry throws
        /// KeyNotFoundException.
        /// </summary>
        public string GetInfoLabel(int symbol, int coef)
        {
            List<int> ratios = scoreRatio [symbol];
            string label = string.Empty;
            for (int i = 0; i < ratios.Count; i++) {
                label += (ratios [i] * coef);
                if (i != 3) {
                    label += "\n";
                }
            }
            return label;
        }
    }
}
