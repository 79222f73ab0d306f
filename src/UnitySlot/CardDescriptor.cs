namespace UnitySlot
{
    public enum CardSuit
    {
        Clubs,
        Diamonds,
        Hearts,
        Spades
    }

    public enum CardValue
    {
        Two = 2,
        Three,
        Four,
        Five,
        Six,
        Seven,
        Eight,
        Nine,
        Ten,
        Jack,
        Queen,
        King,
        Ace
    }

    /// <summary>
    /// A card of the double (risk) game from the server's card index: 0 to 51 run through the
    /// values Two to Ace of each suit in turn (value = index % 13 + 2, suit = index / 13); a
    /// higher index is the joker.
    /// </summary>
    public class CardDescriptor
    {
        public const int DeckSize = 52;

        private CardDescriptor(int index)
        {
            IsJoker = index >= DeckSize;
            Value = (CardValue)(index % 13 + 2);
            Suit = (CardSuit)(index / 13 % 4);
        }

        public static CardDescriptor FromIndex(int index)
        {
            return new CardDescriptor(index);
        }

        public bool IsJoker { get; private set; }

        public CardSuit Suit { get; private set; }

        public CardValue Value { get; private set; }

        /// <summary>
        /// The card's rank for comparison; the joker outranks every card.
        /// </summary>
        public int IntValue
        {
            get { return IsJoker ? (int)CardValue.Ace + 1 : (int)Value; }
        }
    }
}
