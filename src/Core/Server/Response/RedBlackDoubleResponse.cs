/*
 * Reads balance and a win flag; a "win" of 200 gives true, while 0 or a missing key gives false.
 */
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public class RedBlackDoubleResponse: BaseResponse
	{
		public RedBlackDoubleResponse(JObject o)
			: base(o)
		{
			IsWin = JsonUtil.GetInt(o, "win", 0) > 0;
			Balance = JsonUtil.GetLong(o, "balance");
		}

		public bool IsWin
		{
			get;
			set;
		}
	}
}
