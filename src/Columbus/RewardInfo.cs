/*
 * Holds the paytable for symbols 1-9 and formats it as text for the info page.
 */
using System;
using System.Collections.Generic;

namespace Columbus
{
	public class RewardInfo
	{
		private const Int32 scatter = 10;
		
		private Dictionary<Int32, List<Int32>> scoreRatio;
		private Dictionary<Int32, String> labels;

		public RewardInfo()
		{
			// Each list gives the payout per unit bet for 5, 4, 3 and, where present, 2 matching
			// symbols, highest first.
			scoreRatio = new Dictionary<Int32, List<Int32>>
			{
				{1, new List<Int32> {100, 20, 5}},
				{2, new List<Int32> {100, 25, 5}},
				{3, new List<Int32> {150, 40, scatter}},
				{4, new List<Int32> {150, 40, scatter}},
				{5, new List<Int32> {150, 40, scatter}},
				{6, new List<Int32> {250, 75, 15, 5}},
				{7, new List<Int32> {500, 100, 25, 5}},
				{8, new List<Int32> {1000, 200, 50, 5}},
				{9, new List<Int32> {5000, 1000, 100, scatter}},
			};
		}

		/// <summary>
		/// Example: symbol 1 with bet 2 gives "5 - 200\n4 - 40\n3 - 10\n"; a newline is skipped
		/// only after a fourth entry. Symbols outside 1-9 throw KeyNotFoundException.
		/// </summary>
		public String GetLabel(Int32 symbol, Int32 bet, Int32 linesCount)
		{
			List<Int32> line = scoreRatio[symbol];
			String template = String.Empty;
			for (Int32 i = 0; i < line.Count; i++)
			{
				template += (5 - i) + " - " + line[i] * bet * (symbol == scatter ? linesCount : 1);
				if(i != 3)
					template += "\n";
			}

			return template;
		}
		
		/// <summary>
		/// Same as GetLabel but without the count prefix.
		/// </summary>
		public String GetInfoLabel(Int32 symbol, Int32 bet, Int32 linesCount)
		{
			List<Int32> line = scoreRatio[symbol];
			String template = String.Empty;
			for (Int32 i = 0; i < line.Count; i++)
			{
				template += line[i] * bet * (symbol == scatter ? linesCount : 1);
				if (i != 3)
					template += "\n";
			}

			return template;
		}

		/// <summary>
		/// Three payouts give 3, four give 2.
		/// </summary>
		public Int32 GetMinLineLength(Int32 symbol)
		{
			return 6 - scoreRatio[symbol].Count;
		}
	}
}
