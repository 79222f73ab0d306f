/*
 * Reads login and password from the reply; a null reply leaves both properties null.
 */
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class RegistrationResponse : BaseResponse
	{
		public RegistrationResponse(JObject o) : base(o)
		{
			if (o != null)
			{
				Login = JsonUtil.GetString(o, "login");
				Password = JsonUtil.GetString(o, "password");
			}
		}

		public string Login
		{
			get;
			set;
		}

		public string Password
		{
			get;
			set;
		}
	}
}
