/*
 * Extends the safe bonus reply; StartDoor is replaced with "startDoor2" after the base constructor
 * has read "startDoor".
 */
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public class BonusDoorResponse: BonusSafeResponse
	{
		public BonusDoorResponse(JObject o) : base(o)
		{
			// coef, scores and life are read again with the same keys the base uses.
			Coef = (int)JsonUtil.GetInt(o, "coef");
			Score = JsonUtil.GetDouble(o, "scores");
			Lives = (int)JsonUtil.GetInt(o, "life");
			StartDoor = (int)JsonUtil.GetInt(o, "startDoor2");
		}
	}
}
