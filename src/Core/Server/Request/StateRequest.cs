/*
 * Holds the game name; FillRequest adds no parameters to the request.
 */
namespace Core.Server.Request
{
	public sealed class StateRequest : BaseRequest
	{
		public string Game;

		public StateRequest(string game) {
			Game = game;
		}

		public override void FillRequest(HttpRequest request)
		{
		}
	}
}
