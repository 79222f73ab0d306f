namespace UnitySlot
{
    /// <summary>
    /// The last pick of the bonus game as the server answered it.
    /// </summary>
    public class BonusGameState
    {
        public double Score { get; set; }

        public int Coef { get; set; }

        public int Lives { get; set; }

        public bool StartDoorGame { get; set; }

        public int Item { get; set; }

        public int Dice { get; set; }

        public int Symbol { get; set; }

        public bool UseGarageSuperKey { get; set; }

        public void Clear()
        {
            Score = 0;
            Coef = 0;
            Lives = 0;
            StartDoorGame = false;
            Item = 0;
            Dice = 0;
            Symbol = 0;
        }
    }
}
