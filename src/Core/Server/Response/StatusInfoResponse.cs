/*
 * Reads the user's current status with two point values and, when the reply has one, the next
 * status and its points.
 */
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class StatusInfoResponse: BaseResponse
	{
		public StatusInfoResponse(JObject o) : base(o)
		{
			// A null reply leaves all fields at their defaults.
			if (o != null)
			{
				var jsCurrentStatus = JsonUtil.GetJObject(o, "currentStatus");
				CurrentStatus = StatusTypeExt.GetStatusType(JsonUtil.GetInt(jsCurrentStatus, "number"));
				// In currentStatus, "points" fills PreviousStatusPoints and "userPoints" fills
				// CurrentStatusPoints.
				PreviousStatusPoints = JsonUtil.GetFloat(jsCurrentStatus, "points");
				CurrentStatusPoints = JsonUtil.GetFloat(jsCurrentStatus, "userPoints");

				// Without nextStatus, NextStatus and NextStatusPoints keep default values.
				if (JsonUtil.GetJObject(o, "nextStatus") != null)
				{
					var jsNextStatus = JsonUtil.GetJObject(o, "nextStatus");
					NextStatus = StatusTypeExt.GetStatusType(JsonUtil.GetInt(jsNextStatus, "number"));
					NextStatusPoints = JsonUtil.GetFloat(jsNextStatus, "points");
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
