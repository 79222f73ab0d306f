using UnitySlot;

public class HaunterCardController : CardController
{
	public UnityEngine.Sprite[] TopCards;

	public UnityEngine.Sprite[] BottomCards;

	public UnityEngine.Sprite[] CenterYellowCards;

	public UnityEngine.Sprite[] CenterGreenCards;

	public UnityEngine.Sprite[] CenterBlueCards;

	public UnityEngine.Sprite[] CenterRedCards;

	/// <summary>
	/// Top and bottom sprites are indexed by suit. The center sprite comes from a per-suit array
	/// indexed by Value - 2, so a card value of 2 maps to element 0. Any other suit leaves the
	/// center sprite unchanged.
	/// </summary>
	protected override void mapValues()
	{
		this.CardParts[2].sprite = this.BottomCards[(int)this.card.Suit];
		this.CardParts[0].sprite = this.TopCards[(int)this.card.Suit];
		if (this.card.Suit == CardSuit.Diamonds)
		{
			this.CardParts[1].sprite = this.CenterYellowCards[(int)this.card.Value - 2];
		}
		else if (this.card.Suit == CardSuit.Hearts)
		{
			this.CardParts[1].sprite = this.CenterGreenCards[(int)this.card.Value - 2];
		}
		else if (this.card.Suit == CardSuit.Spades)
		{
			this.CardParts[1].sprite = this.CenterBlueCards[(int)this.card.Value - 2];
		}
		else if (this.card.Suit == CardSuit.Clubs)
		{
			this.CardParts[1].sprite = this.CenterRedCards[(int)this.card.Value - 2];
		}
	}
}
