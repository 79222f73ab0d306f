namespace UnitySlot
{
    /// <summary>
    /// The state of the slot being played: the current round, its free games and its bonus game.
    /// </summary>
    public static class GameState
    {
        public static readonly CurrentGameState CurrentGame = new CurrentGameState();

        public static readonly FreeGameState FreeGame = new FreeGameState();

        public static readonly BonusGameState BonusGame = new BonusGameState();
    }
}
