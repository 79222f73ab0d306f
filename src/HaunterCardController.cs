/*
 * Chooses the three sprites of a card face. The top and bottom images are picked by suit. The
 * centre image comes from a colour set that the suit selects, indexed by the card value.
 */
using UnitySlot;

public class HaunterCardController : CardController
{
	public UnityEngine.Sprite[] TopCards;

	public UnityEngine.Sprite[] BottomCards;

	public UnityEngine.Sprite[] CenterYellowCards;

	public UnityEngine.Sprite[] CenterGreenCards;

	public UnityEngine.Sprite[] CenterBlueCards;

	public UnityEngine.Sprite[] CenterRedCards;

	protected override void mapValues()
	{
		CardParts[2].sprite = BottomCards[(int)card.Suit];
		CardParts[0].sprite = TopCards[(int)card.Suit];
		if (card.Suit == CardSuit.Diamonds)
		{
			// The value minus 2 indexes the set, so a value whose integer is 2 takes element 0 and
			// one of 5 takes element 3. A suit outside these four branches leaves CardParts[1]
			// unchanged.
			CardParts[1].sprite = CenterYellowCards[(int)card.Value - 2];
		}
		else if (card.Suit == CardSuit.Hearts)
		{
			CardParts[1].sprite = CenterGreenCards[(int)card.Value - 2];
		}
		else if (card.Suit == CardSuit.Spades)
		{
			CardParts[1].sprite = CenterBlueCards[(int)card.Value - 2];
		}
		else if (card.Suit == CardSuit.Clubs)
		{
			CardParts[1].sprite = CenterRedCards[(int)card.Value - 2];
		}
	}
}
