/*
 * Reads the balance, the user's current status with two point values and, when present, the next
 * status and its points from a billing reply.
 */
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class BillingResponse : BaseResponse
	{
		public BillingResponse(JObject o)
			: base(o)
		{
			// A null object leaves every field at its default.
			if (o != null)
			{
				Balance = JsonUtil.GetLong(o, "balance");
				var jStatus = JsonUtil.GetJObject(o, "currentStatus");
				CurrentStatus = StatusTypeExt.GetStatusType(JsonUtil.GetInt(jStatus, "number"));
				// Inside currentStatus, "points" fills PreviousStatusPoints and "userPoints" fills
				// CurrentStatusPoints.
				PreviousStatusPoints = JsonUtil.GetFloat(jStatus, "points");
				CurrentStatusPoints = JsonUtil.GetFloat(jStatus, "userPoints");
				// Without nextStatus, NextStatus and NextStatusPoints keep their default values.
				if (JsonUtil.GetJObject(o, "nextStatus") != null)
				{
					var jNextStatus = JsonUtil.GetJObject(o, "nextStatus");
					NextStatus = StatusTypeExt.GetStatusType(JsonUtil.GetInt(jNextStatus, "number"));
					NextStatusPoints = JsonUtil.GetFloat(jNextStatus, "points");
				}
			}
		}

		public StatusType CurrentStatus
		{
			get;
			set;
		}

		public StatusType NextStatus
		{
			get;
			set;
		}

		public double PreviousStatusPoints
		{
			get;
			set;
		}

		public double CurrentStatusPoints
		{
			get;
			set;
		}

		public double NextStatusPoints
		{
			get;
			set;
		}
	}
}
