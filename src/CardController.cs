using UnityEngine;
using UnitySlot;

/// <summary>
/// A card drawn in parts: the back while closed; open, the value and suit sprites that mapValues
/// puts on CardParts (the parts show only while open).
/// </summary>
public class CardController : AbstractCardController
{
    public SpriteRenderer[] CardParts;
    public SpriteRenderer Background;
    public Sprite Face;
    public Sprite Back;
    public Sprite[] Values;
    public Sprite[] Suits;

    private CardDescriptor _card;
    private bool _openCard;

    public override CardDescriptor card
    {
        get { return _card; }
        set
        {
            _card = value;
            UpdateCard();
        }
    }

    public override bool openCard
    {
        get { return _openCard; }
        set
        {
            _openCard = value && _card != null;
            UpdateCard();
        }
    }

    public override void ResetState()
    {
        _openCard = false;
        UpdateCard();
    }

    /// <summary>
    /// Part 0 shows the value (Two first), part 1 the suit.
    /// </summary>
    protected virtual void mapValues()
    {
        CardParts[0].sprite = Values[(int)card.Value - 2];
        CardParts[1].sprite = Suits[(int)card.Suit];
    }

    private void UpdateCard()
    {
        Background.sprite = _openCard ? Face : Back;
        foreach (var part in CardParts)
        {
            part.enabled = _openCard;
        }
        if (_openCard)
        {
            mapValues();
        }
    }
}
