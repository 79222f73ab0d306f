/*
 * Reads the reward amount and deserializes the entire reply into a GetGiftsItemList, so one reply
 * fills both.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class GetGiftsListResponse: BaseResponse
	{
		public GetGiftsListResponse(JObject o) : base(o)
		{
			Reward = JsonUtil.GetInt(o, "reward");
			GetGiftsItemList = JsonConvert.DeserializeObject<GetGiftsItemList>(o.ToString());
		}

		public long Reward
		{
			get;
			set;
		}

		public GetGiftsItemList GetGiftsItemList
		{
			get; set;
		}
	}
}
