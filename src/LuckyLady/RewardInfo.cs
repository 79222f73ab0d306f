/*
 * Holds the pay table for the slot's symbols and formats it into label text. Each symbol's list
 * gives multipliers from five matching symbols downward, so its length sets the shortest paying
 * combination. Values are multiplied by the bet, and for symbol 13, the scatter, also by the
 * number of lines.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LuckyLady {
	public class RewardInfo {

		const int scatter = 13;

		/// <summary>
		/// Entry i is the multiplier for 5 - i matching symbols; four-entry lists also pay for two
		/// symbols.
		/// </summary>
		Dictionary<int, List<int>> scoreRatio;
		Dictionary<int, string> labels;

		public RewardInfo()
		{
			scoreRatio = new Dictionary<int, List<int>>() {
				//Scatter is 13	
				{1, new List<int>(){
						100, 25, 5, 2
					}
				},
				{2, new List<int>(){
						100, 25, 5
					}
				},
				{3, new List<int>(){
						100, 25, 5
					}
				},
				{4, new List<int>(){
						100, 25, 5
					}
				},
				{5, new List<int>(){
						125, 50, 10
					}
				},
				{6, new List<int>(){
						125, 50, 10
					}
				},
				{7, new List<int>(){
						250, 75, 15
					}
				},
				{8, new List<int>(){
						250, 75, 15
					}
				},
				{9, new List<int>(){
						400, 100, 20
					}
				},
				{10, new List<int>(){
						750, 125, 25, 2
					}
				},
				{11, new List<int>(){
						750, 125, 25, 2
					}
				},
				{12, new List<int>(){
						9000, 2500, 250, 10
					}
				},
				{scatter, new List<int>(){
						500, 20, 5, 2
					}
				},
			};
		}

		/// <summary>
		/// Builds one line per entry; for example, symbol 12 with bet 2 gives "5 - 18000", "4 -
		/// 5000", "3 - 500", "2 - 20". Three-entry lists also end with a newline, and an unknown
		/// symbol throws KeyNotFoundException.
		/// </summary>
		public string GetLabel(int symbol, int bet, int linesCount)
		{
			var list = scoreRatio[symbol];
			string result = string.Empty;
			for (int i = 0; i < list.Count; i++) {
				result += (5 - i) + " - " + list[i] * bet * (symbol == scatter ? linesCount : 1);
				if (i != 3) {
					result += "\n";
				}
			}
			return result;
		}

		public string GetX2InfoLabel (int symbol, int bet, int linesCount)
		{
			var list = scoreRatio[symbol];
			string result = string.Empty;
			for (int i = 0; i < list.Count; i++) {
				result += 2 * list[i] * bet * (symbol == scatter ? linesCount : 1);
				if (i != 3) {
					result += "\n";
				}
			}
			return result;
		}
		
		public string GetInfoLabel(int symbol, int bet, int linesCount)
		{
			var list = scoreRatio[symbol];
			string result = string.Empty;
			for (int i = 0; i < list.Count; i++) {
				result += list[i] * bet * (symbol == scatter ? linesCount : 1);
				if (i != 3) {
					result += "\n";
				}
			}
			return result;
		}
		
		/// <summary>
		/// Four multipliers give 2, three give 3.
		/// </summary>
		public int GetMinLineLength(int symbol)
		{
			return 6 - scoreRatio[symbol].Count;
		}
		
	}
}
