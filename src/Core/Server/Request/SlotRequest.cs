/*
 * Base for slot actions: takes the game, bet per line and line count from the current game state
 * at construction, then sends lines and bet.
 */
namespace Core.Server.Request
{
	public abstract class SlotRequest : BaseRequest
	{
		public string Game;
		protected double BetLine;
		protected int Lines;

		public SlotRequest(string action)
		{
			Game = UnitySlot.GameState.CurrentGame.Game;
			BetLine = UnitySlot.GameState.CurrentGame.Bet;
			Lines = UnitySlot.GameState.CurrentGame.Lines;
		}

		public override void FillRequest (HttpRequest request)
		{
			request.AddParam(new HttpParam("linesCount", Lines));
			// Bet per line is truncated to an integer, so 2.75 is sent as 2.
			request.AddParam(new HttpParam("betLine", (int)BetLine));
		}
	}
}
