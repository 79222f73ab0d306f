/*
 * Deserializes the whole reply into a ServerSlotList exposed as Slots, alongside the base response
 * fields.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class SlotsListResponse: BaseResponse
	{
		public SlotsListResponse(JObject o)
			: base(o)
		{
			Slots = JsonConvert.DeserializeObject<ServerSlotList>(o.ToString());
		}

		public ServerSlotList Slots
		{
			get; set;
		}
	}
}
