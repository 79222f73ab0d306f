/*
 * Picks a card's extra top-right corner sprite from its suit and value.
 */
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Resident
{
	public class ResidentCardController : CardController
	{
		public SpriteRenderer CardTopRight2Part;

		public Sprite[] TopRight2CornerSprites;

		protected override void mapValues()
		{
			base.mapValues();
			if ((int)card.Value > 10 && card.Value != CardValue.Ace)
			{
				// Three sprites per suit for values above 10 other than Ace, so suit 1 with value
				// 12 gives 3 + 2 = 5; every other card uses sprite 0.
				int spriteIndex = 0 + 3 * (int)card.Suit + ((int)card.Value - 10);
				CardTopRight2Part.sprite = TopRight2CornerSprites[spriteIndex];
			}
			else
			{
				CardTopRight2Part.sprite = TopRight2CornerSprites[0];
			}
		}
	}
}
