/*
 * Shows a playing card as a sprite: the back while closed, the joker sprite, or a sprite picked
 * from a per-suit array by value and suit. Setting card or openCard redraws it.
 */
using UnityEngine;

public class FullSpriteCardController : AbstractCardController
{

	[System.Serializable]
	public class Suit
	{
		public Sprite[] cards;
	}

	[SerializeField] private Suit[] Suits;
	[SerializeField] private Sprite Joker;
	[SerializeField] private Sprite Back;
	[SerializeField] private SpriteRenderer CardRenderer;

	protected UnitySlot.CardDescriptor	_card;
	private UIButton button;


	public bool _openCard = false;

	/// <summary>
	/// Shifts a card value down by 2, so a value of 2 maps to sprite index 0.
	/// </summary>
	private const int CardValueOffset = -2;

	public override UnitySlot.CardDescriptor card
	{
		get
		{
			return _card;
		}
		set
		{
			_card = value;
			UpdateCard();
		}
	}
	public override bool openCard
	{
		get
		{
			return _openCard;
		}
		set
		{
			// A card cannot be opened before one has been assigned.
			if(card == null)
				_openCard = false;
			else
				_openCard = value;
			button.isEnabled = !value;
			UpdateCard();
		}
	}

	private void UpdateCard()
	{
		// With no card assigned, the sprite is left as it was.
		if(card == null) return;

		if(_openCard){
			if(card.IsJoker){
				CardRenderer.sprite = Joker;
			}
			else {
				int card_num 	= (int)card.Value + CardValueOffset; //0-12, L to R
				int suit 		= (int)card.Suit; //0-3
				Debug.LogWarning("card: " + card_num + "   suit: " + suit);
				CardRenderer.sprite = Suits[suit].cards[card_num];
			}
		}else{
			CardRenderer.sprite = Back;
		}


	}

	// Use this for initialization
	void Start () 
	{
		_openCard = false;
		// The button is fetched before ResetState, because the openCard setter writes to it.
		button = gameObject.GetComponent<UIButton>();
		ResetState();
	}

	public override void ResetState()
	{
		openCard = false;
		// Set directly because UpdateCard does nothing while no card is assigned.
		CardRenderer.sprite = Back;
	}

}
