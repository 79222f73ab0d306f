/*
 * Stores the reply's "status" string as BindStatus, alongside the base fields.
 */
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class BindSocialInfoResponse : BaseResponse
	{
		public BindSocialInfoResponse(JObject o) : base(o)
		{
			BindStatus = JsonUtil.GetString(o, "status");
		}

		public string BindStatus
		{
			get;
			set;
		}
	}
}
