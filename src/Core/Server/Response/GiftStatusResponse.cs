/*
 * Keeps the reply's "status" string as GiftStatus, alongside the base response fields.
 */
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class GiftStatusResponse: BaseResponse
	{
		public GiftStatusResponse(JObject o) : base(o)
		{
			GiftStatus = JsonUtil.GetString(o, "status");
		}

		public string GiftStatus
		{
			get; set;
		}
	}
}
