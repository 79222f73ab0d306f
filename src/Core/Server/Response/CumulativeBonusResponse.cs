/*
 * Reads the cumulative bonus step, remaining time, reward and fortune wheel reward.
 */
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class CumulativeBonusResponse : BaseResponse
	{
		public CumulativeBonusResponse(JObject o)
			: base(o)
		{
			// A null reply leaves all four at zero while the base sets Origin to "empty".
			if (o != null)
			{
				Step = JsonUtil.GetInt(o, "step");
				RemainingTime = JsonUtil.GetInt(o, "remainingTime");
				Reward = JsonUtil.GetInt(o, "reward");
				FortuneWheelReward = JsonUtil.GetInt(o, "fortuneWheelReward");
			}
		}

		public long Step
		{
			get;
			set;
		}

		public long RemainingTime
		{
			get;
			set;
		}

		public long Reward
		{
			get;
			set;
		}

		public long FortuneWheelReward
		{
			get;
			set;
		}
	}
}
