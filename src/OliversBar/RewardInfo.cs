/*
 * Holds a fixed table of value lists for symbol ids 1 to 12 and turns one list, multiplied by a
 * coefficient, into a newline-separated label.
 */
using System.Collections.Generic;

namespace OliversBar
{
    public class RewardInfo
    {
        private Dictionary<int, List<int>> scoreRatio;
        private Dictionary<int, string> labels;

        public RewardInfo()
        {
            scoreRatio = new Dictionary<int, List<int>>
            {
                {1, new List<int> {200, 50, 10}},
                {2, new List<int> {200, 50, 10}},
                {3, new List<int> {100, 25, 5}},
                {4, new List<int> {100, 25, 5}},
                {5, new List<int> {100, 25, 5}},
                {6, new List<int> {100, 25, 5, 2}},
                {7, new List<int> {500, 100, 15}},
                {8, new List<int> {500, 100, 15}},
                {9, new List<int> {5000, 500, 100, 5}},
                {10, new List<int> {1000, 200, 25}},
                {11, new List<int> {1000, 200, 25}},
                {12, new List<int> {500, 20, 5, 2}},
            };
        }

        public string GetInfoLabel(int symbol, int coef)
        {
            // An id outside 1 to 12 throws KeyNotFoundException.
            var list = scoreRatio[symbol];
            string result =string.Empty;
            for (int i = 0; i < list.Count; ++i)
            {
                result += list[i] * coef;
                // Every value except the fourth is followed by a newline, so three-value lists end
                // with one. For example, id 3 with coef 2 gives "200\n50\n10\n", and id 9 with
                // coef 2 gives "10000\n1000\n200\n10".
                if (i != 3)
                    result += "\n";
            }
            return result;
        }
    }
}
