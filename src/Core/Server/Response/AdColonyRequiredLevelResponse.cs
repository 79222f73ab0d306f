/*
 * Parses the reply's "isAvailable" flag into IsVideoAvailable, on top of the base fields.
 */
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public class AdColonyRequiredLevelResponse : BaseResponse
	{
		public AdColonyRequiredLevelResponse(JObject o)
			: base(o)
		{
			IsVideoAvailable = JsonUtil.GetBool(o, "isAvailable");
		}

		public bool IsVideoAvailable
		{
			get;
			set;
		}
	}
}
