/*
 * Reads a game's allowed bets, its default bet and an experience multiplier from a state reply.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class StateResponse: BaseResponse
	{
		public StateResponse(JObject o) : base(o)
		{
			Bets = JsonUtil.JarrayToList<int>(o, "bets");
			// The default bet is narrowed from long to int.
			DefaultBet = (int)JsonUtil.GetInt(o, "defaultBet");
			ExpMultiplier = JsonUtil.GetLong(o, "expMultiplier");
		}

		public List<int> Bets
		{
			get;
			set;
		}

		public int DefaultBet
		{
			get;
			set;
		}

		public long ExpMultiplier
		{
			get;
			set;
		}
	}
}
