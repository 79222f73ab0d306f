/*
 * Takes the reply's "email" field as Login; a null reply leaves Login null.
 */
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class EmailCheckerResponse: BaseResponse
	{
		public EmailCheckerResponse(JObject o)
			: base(o)
		{
			if (o != null)
			{
				Login = JsonUtil.GetString(o, "email");
			}
		}

		public string Login
		{
			get;
			set;
		}
	}
}
