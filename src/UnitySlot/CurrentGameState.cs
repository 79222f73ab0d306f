using System.Collections.Generic;

namespace UnitySlot
{
    /// <summary>
    /// The round in play: what is staked, the server's last answer and the win built up so far,
    /// including the double (risk) game.
    /// </summary>
    public class CurrentGameState
    {
        public class PreDisignedState
        {
            public List<int> MidSymbols { get; set; }

            public int NewPosition { get; set; }

            public double Score { get; set; }
        }

        public CurrentGameState()
        {
            ReelSymbols = new List<int>();
            LinesScore = new Dictionary<int, double>();
            Clear();
        }

        public string Game { get; set; }

        public int Bet { get; set; }

        public int Lines { get; set; }

        public List<int> ReelSymbols { get; set; }

        public List<int> WinLines { get; set; }

        public List<int> WinLinesLength { get; set; }

        public Dictionary<int, double> LinesScore { get; private set; }

        public double TotalWinScore { get; set; }

        public List<BonusGameData> CurrentSuperGames { get; set; }

        public List<PreDisignedState> PreDesignedBonusData { get; set; }

        public string LastResponse { get; set; }

        public bool IsDone { get; set; }

        public bool IsError { get; set; }

        public int DealerDoubleCard { get; set; }

        public int[] DoubleCards { get; set; }

        public int DoubleSelectedCardIndex { get; set; }

        public bool IsDoubleWin { get; set; }

        public bool IsDoubleForward { get; set; }

        /// <summary>
        /// Ends the round: its wins, super games and double state go; the game, bet, lines and
        /// the symbols on the reels stay.
        /// </summary>
        public void Clear()
        {
            WinLines = new List<int>();
            WinLinesLength = new List<int>();
            LinesScore.Clear();
            TotalWinScore = 0;
            CurrentSuperGames = new List<BonusGameData>();
            PreDesignedBonusData = new List<PreDisignedState>();
            DoubleCards = new int[5];
            DoubleSelectedCardIndex = 0;
            ClearLocal();
        }

        /// <summary>
        /// Resets the flags of one server request before it is sent.
        /// </summary>
        public void ClearLocal()
        {
            IsDone = false;
            IsError = false;
            IsDoubleWin = false;
            IsDoubleForward = false;
        }
    }
}
