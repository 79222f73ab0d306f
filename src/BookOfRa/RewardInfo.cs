/*
 * Holds the payout multipliers of each symbol and formats them as paytable text, and uses their
 * count to find the shortest paying line.
 */
using System.Collections.Generic;

namespace BookOfRa {
	public class RewardInfo {
        
        private const int scatter = 10;

        /// <summary>
        /// Each list runs from five of a kind downward, so its length also gives the shortest
        /// paying count.
        /// </summary>
        private Dictionary<int, List<int>> scoreRatio;
        private Dictionary<int, string> labels;

        public RewardInfo() {
            scoreRatio = new Dictionary<int, List<int>>() {
                { 1, new List<int>() { 100, 25, 5 }},
                { 2, new List<int>() { 100, 25, 5 }},
                { 3, new List<int>() { 100, 25, 5 }},
                { 4, new List<int>() { 150, 40, 5 }},
                { 5, new List<int>() { 150, 40, 5 }},
                { 6, new List<int>() { 750, 100, 30, 5 }},
                { 7, new List<int>() { 750, 100, 30, 5 }},
                { 8, new List<int>() { 2000, 400, 40, 5 }},
                { 9, new List<int>() { 5000, 1000, 100, scatter }},
                { scatter, new List<int>() { 200, 20, 2}}
            };
        }

        public string GetLabel(int symbol, int bet, int linesCount) {
            List<int> values = scoreRatio[symbol];
            string result = string.Empty;

            for(int i=0; i < values.Count; i++) {
                // For symbol 8 at bet 2 this builds 5 - 4000, 4 - 800, 3 - 80 and 2 - 10; scatter
                // values are also multiplied by linesCount.
                result += (5 - i).ToString() + " - " + values[i] * bet * (symbol == scatter ? linesCount : 1);
                // The newline is left out only after index 3, so four-entry lists end without one
                // and three-entry lists end with one.
                if(i != 3) {
                    result += "\n";
                }
            }

            return result;
        }

        public string GetInfoLabel(int symbol, int bet, int linesCount) {

            List<int> values = scoreRatio[symbol];
            string result = string.Empty;

            for(int i=0; i < values.Count; i++) {
                result += values[i] * bet * (symbol == scatter ? linesCount : 1);
                if(i != 3) {
                    result += "\n";
                }
            }

            return result;
        }

        /// <summary>
        /// Three entries give 3 and four entries give 2.
        /// </summary>
        public int GetMinLineLength(int symbol) {
            return 6 - scoreRatio[symbol].Count;
        }

	}
}
