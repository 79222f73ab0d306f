/*
 * Builds the five-card double hand from the reply and stores it in the shared game state, on top
 * of the win flag and balance the red-black base reads.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnitySlot;

namespace Core.Server.Response
{
	public sealed class FiveCardsDoubleResponse: RedBlackDoubleResponse
	{
		public FiveCardsDoubleResponse(JObject o)
			: base(o)
		{
			List<int> cards = JsonUtil.JarrayToList<int>(o, "cards");
			int dealerCard = (int)JsonUtil.GetInt(o, "nextDealerCard");

			// Slot 0 holds the dealer card and the reply's cards follow: dealer 7 with cards
			// [3,12,40,5] gives [7,3,12,40,5]; cards may hold at most four values.
			int[] clientCards = new int[5];
			clientCards[0] = dealerCard;
			int writeIdx = 1;
			foreach (int item in cards)
				clientCards[writeIdx++] = item;

			GameState.CurrentGame.DoubleCards = clientCards;
			GameState.CurrentGame.IsDone = true;
			GameState.CurrentGame.DealerDoubleCard = clientCards[0];
		}
	}
}
