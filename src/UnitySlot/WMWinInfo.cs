using System.Collections.Generic;
using System.Linq;

namespace UnitySlot
{
    /// <summary>
    /// One win of a spin: the 1-based pay line (0 for a win off the lines, the scatter), the cells
    /// of the line in pay order, the signed match length (negative pays right to left) and the
    /// amount.
    /// </summary>
    public class WMWinInfo
    {
        public int line { get; set; }

        public int[] symbols { get; set; }

        public int winLinesCount { get; set; }

        public ulong amount { get; set; }

        public bool Risk { get; set; }

        /// <summary>
        /// The cells of a line from its 15-bit mask (bit reel * 3 + row), left to right, or right
        /// to left for a negative length.
        /// </summary>
        public static int[] LineCells(int mask, int length)
        {
            var cells = Enumerable.Range(0, 15).Where(cell => (mask & (1 << cell)) != 0);
            return (length < 0 ? cells.Reverse() : cells).ToArray();
        }

        /// <summary>
        /// The wins of the spin in the game state, in the server's order, with the scatter win last.
        /// </summary>
        public static List<WMWinInfo> FromSpin(int[] linesIndex)
        {
            var game = GameState.CurrentGame;
            var wins = new List<WMWinInfo>();
            for (var i = 0; i < game.WinLines.Count; i++)
            {
                var line = game.WinLines[i];
                var length = game.WinLinesLength[i];
                wins.Add(new WMWinInfo
                {
                    line = line,
                    winLinesCount = length,
                    symbols = LineCells(linesIndex[line - 1], length),
                    amount = (ulong)game.LinesScore[line]
                });
            }
            if (GameState.FreeGame.ScatterScore > 0)
            {
                wins.Add(new WMWinInfo { symbols = new int[0], amount = (ulong)GameState.FreeGame.ScatterScore });
            }
            return wins;
        }
    }
}
