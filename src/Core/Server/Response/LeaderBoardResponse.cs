/*
 * Deserializes the whole reply into a LeaderBoardsItemsList; the base constructor also keeps a
 * compact copy in Origin.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public class LeaderBoardResponse: BaseResponse
	{
		public LeaderBoardResponse(JObject o)
			: base(o)
		{
			LeaderBoardsItemsList = JsonConvert.DeserializeObject<LeaderBoardsItemsList>(o.ToString());
		}

		public LeaderBoardsItemsList LeaderBoardsItemsList
		{
			get; set;
		}
	}
}
