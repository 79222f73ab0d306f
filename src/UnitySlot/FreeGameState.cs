using System.Collections.Generic;

namespace UnitySlot
{
    /// <summary>
    /// The free games of the round: free spins with their wilds, scores and lines, and the
    /// pre-designed or fruit bonus steps.
    /// </summary>
    public class FreeGameState
    {
        public FreeGameState()
        {
            Clear();
        }

        /// <summary>
        /// The free spins the last spin started, if any.
        /// </summary>
        public BonusGameData CurrentScatterGame { get; set; }

        public int WildBonus { get; set; }

        public List<int> WildPositions { get; set; }

        public double ScatterScore { get; set; }

        public List<int> FreeLines { get; set; }

        public List<int> FgScores { get; set; }

        public int Lives { get; set; }

        public long Balance { get; set; }

        public List<int> MidSymbols { get; set; }

        public int NewPosition { get; set; }

        public double Score { get; set; }

        public bool IsDone { get; set; }

        public void Clear()
        {
            WildBonus = 0;
            WildPositions = new List<int>();
            ScatterScore = 0;
            FreeLines = new List<int>();
            FgScores = new List<int>();
            Lives = 0;
            Balance = 0;
            MidSymbols = new List<int>();
            NewPosition = 0;
            Score = 0;
            IsDone = false;
        }
    }
}
