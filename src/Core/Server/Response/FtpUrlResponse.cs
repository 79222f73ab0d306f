/*
 * Reads the reply's "value" string into Value, alongside the base fields.
 */
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class FtpUrlResponse: BaseResponse
	{
		public FtpUrlResponse(JObject o)
			: base(o)
		{
			Value = JsonUtil.GetString(o, "value");
		}
		
		public string Value
		{
			get;
			set;
		}
	}
}
