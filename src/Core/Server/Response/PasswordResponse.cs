/*
 * Reads a password and the "fkey" value as LoginKey; a null reply sets both explicitly to null.
 */
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class PasswordResponse: BaseResponse
	{
		public PasswordResponse(JObject o)
			: base(o)
		{
			if (o != null)
			{
				Password = JsonUtil.GetString(o, "password");
				LoginKey = JsonUtil.GetString(o, "fkey");
			}
			else
			{
				Password = null;
				LoginKey = null;
			}
		}

		public string Password
		{
			get;
			set;
		}

		public string LoginKey
		{
			get;
			set;
		}
	}
}
