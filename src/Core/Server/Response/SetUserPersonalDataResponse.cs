/*
 * Reads the reply's "state" string into a private property, so only this class can see it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class SetUserPersonalDataResponse : BaseResponse
	{
		public SetUserPersonalDataResponse(JObject o) : base(o)
		{
			State = JsonUtil.GetString(o, "state");
		}

		string State
		{
			get; set;
		}
	}
}
