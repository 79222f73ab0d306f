/*
 * Paytable multipliers for each symbol id, listed from 5 of a kind downward. They are turned into
 * labels or numbers scaled by the bet, and for the scatter (13) also by the line count.
 */
using System.Collections.Generic;

namespace Slots.Scripts.UI.Slots.Dolphins {
	public class RewardInfo {
		private Dictionary<int, List<int>> scoreRatio;
		private Dictionary<int, string> labels;

		public RewardInfo() {
			// The list length sets which counts pay: four entries pay for 5, 4, 3 and 2, and three
			// entries pay for 5, 4 and 3.
			scoreRatio = new Dictionary<int, List<int>>() {
				{
					1, new List<int> {
						100,
						25,
						5,
						2
					}
				},
				{
					2, new List<int> {
						100,
						25,
						5
					}
				},
				{
					3, new List<int> {
						100,
						25,
						5
					}
				},
				{
					4, new List<int> {
						100,
						25,
						5
					}
				},
				{
					5, new List<int> {
						125,
						50,
						10
					}
				},
				{
					6, new List<int> {
						125,
						50,
						10
					}
				},
				{
					7, new List<int> {
						250,
						75,
						15
					}
				},
				{
					8, new List<int> {
						250,
						75,
						15
					}
				},
				{
					9, new List<int> {
						400,
						100,
						20
					}
				},
				{
					10, new List<int> {
						750,
						125,
						25,
						2
					}
				},
				{
					11, new List<int> {
						9000,
						2500,
						250,
						10
					}
				},
				{
					12, new List<int> {
						750,
						125,
						25,
						2
					}
				},
				{
					13, new List<int> {
						500,
						20,
						5,
						2
					}
				},
			};
		}

		/// <summary>
		/// Symbol 9 with bet 1 gives "5 - 400\n4 - 100\n3 - 20". An unknown symbol throws
		/// KeyNotFoundException.
		/// </summary>
		public string GetLabel(int symbol, int bet, int linesCount) {
			var ratio = scoreRatio[symbol];
			var resultLabel = string.Empty;
			for (int i = 0; i < ratio.Count; i++) {
				resultLabel += (5 - i) + " - " + ratio[i] * bet * (symbol == DolphinsHelper.SCATTER_SYMBOL ? linesCount : 1);
				if (i != ratio.Count - 1) {
					resultLabel += "\n";
				}
			}

			return resultLabel;
		}

		public IList<long> GetInfoLabel(int symbol, int bet, int linesCount) {
            var resultList = new List<long>();
			var ratio = scoreRatio[symbol];
			var s = string.Empty;
			var resultLabel = 0L;
			for (var i = 0; i < ratio.Count; i++) {
				// The scatter with bet 1 and 9 lines gives 4500, 180, 45 and 18; other symbols
				// ignore the line count.
				s += ratio[i] * bet * (symbol == DolphinsHelper.SCATTER_SYMBOL ? linesCount : 1);
				long.TryParse(s, out resultLabel);

                resultList.Add(resultLabel);
				s = string.Empty;
			}

			return resultList;
		}

		/// <summary>
		/// Four entries give 2, three entries give 3.
		/// </summary>
		public int GetMinLineLength(int symbol) {
			return 6 - scoreRatio[symbol].Count;
		}
	}
}
