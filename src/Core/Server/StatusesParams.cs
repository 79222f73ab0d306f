/*
 * Models the player's status tier: StatusData reads the current points, the current tier and the
 * optional next tier from a JObject through JsonUtil, then offers comparisons and number-to-tier
 * lookups. Tiers are numbered 1 to 6 from Bronze to Diamond, and the point thresholds are the
 * constants at the top. StatusTypeExt converts a tier number or name to StatusType, falling back
 * to Bronze.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using Newtonsoft.Json.Linq;

namespace Core.Server
{
	[System.Serializable]
	public class StatusData
	{
		/// <summary>
		/// Point thresholds per tier, read by GetPrevStatusScore; for example, tier 3 gives Gold =
		/// 25000.
		/// </summary>
		public const int Bronze = 0;
		public const int Silver = 1000;
		public const int Gold = 25000;
		public const int Ruby = 100000;
		public const int Emerald = 500000;
		public const int Diamond = 1500000;

		public StatusData(JObject o)
		{
			Points = JsonUtil.GetDouble(o, "points");

			var status = JsonUtil.GetJObject(o, "current_status");
			Number = JsonUtil.GetInt(status, "number");
			Name = JsonUtil.GetString(status, "name");
			MoneyPrice = JsonUtil.GetStatusDouble(status, "money_price");

			JObject nextStatus = JsonUtil.GetJObject(o, "next_status");
			if (nextStatus != null)
			{
				NextStatusNumber = JsonUtil.GetInt(nextStatus, "number");
				NextStatusName = JsonUtil.GetString(nextStatus, "name");
				NextStatusPoints = JsonUtil.GetStatusDouble(nextStatus, "points");
			}
			else
			{
				NextStatusNumber = 0;
				NextStatusName = null;
				NextStatusPoints = 0;
			}
		}

		public long Number { get; set; }

		public string Name { get; set; }

		public double Points { get; set; }

		public double MoneyPrice { get; set; }


		public long NextStatusNumber { get; set; }

		public string NextStatusName { get; set; }

		public double NextStatusPoints { get; set; }

		/// <summary>
		/// The constructor does not set this; it holds the default StatusType until GetStatusType()
		/// assigns it.
		/// </summary>
		public StatusType Status { get; set; }

		public bool IsChanging(StatusData previousStatus)
		{
			// False when there is no previous snapshot; otherwise true only if the tier number
			// differs, for example 2 followed by 3.
			return previousStatus != null && !(previousStatus.Number == Number);
		}

		public bool IsHighest()
		{
			return Number == (int)StatusType.Diamond;
		}

		public StatusType GetStatusType()
		{
			// A number outside 1 to 6 matches no case, so Status keeps its previous value rather
			// than falling back to Bronze as StatusTypeExt does.
			switch (Number)
			{
				case 1: 
					Status = StatusType.Bronze; 
					break;
				case 2: 
					Status = StatusType.Silver; 
					break;
				case 3: 
					Status = StatusType.Gold; 
					break;
				case 4: 
					Status = StatusType.Ruby; 
					break;
				case 5: 
					Status = StatusType.Emerald; 
					break;
				case 6: 
					Status = StatusType.Diamond; 
					break;
			}

			return Status;
		}

		public long GetPrevStatusScore(int status)
		{
			long score = 0;
			// Any number outside 1 to 6 returns 0, the same as Bronze; 6 returns 1500000.
			switch (status)
			{
				case 1: 
					score = Bronze; 
					break;
				case 2: 
					score = Silver; 
					break;
				case 3: 
					score = Gold; 
					break;
				case 4: 
					score = Ruby; 
					break;
				case 5: 
					score = Emerald; 
					break;
				case 6: 
					score = Diamond; 
					break;
			}

			return score;
		}
	}

	public class StatusesList
	{
		[Newtonsoft.Json.JsonProperty(PropertyName = "items")]
		public List<StatusesListItem> Items { get; set; }
	}

	public class StatusTypeExt
	{
		public static StatusType GetStatusType(long statusNumber)
		{
			StatusType status = StatusType.Bronze;
			switch (statusNumber)
			{
				case 1:
					status = StatusType.Bronze;
					break;
				case 2:
					status = StatusType.Silver;
					break;
				case 3:
					status = StatusType.Gold;
					break;
				case 4:
					status = StatusType.Ruby;
					break;
				case 5:
					status = StatusType.Emerald;
					break;
				case 6:
					status = StatusType.Diamond;
					break;
			}
			return status;
		}

		public static StatusType GetStatusType(string statusName)
		{
			StatusType status = StatusType.Bronze;
			// Lower-casing makes the match case-insensitive, so "GOLD" gives Gold; a null name
			// throws NullReferenceException, and any unknown name returns Bronze.
			switch (statusName.ToLower())
			{
				case "bronze":
					status = StatusType.Bronze;
					break;
				case "silver":
					status = StatusType.Silver;
					break;
				case "gold":
					status = StatusType.Gold;
					break;
				case "ruby":
					status = StatusType.Ruby;
					break;
				case "emerald":
					status = StatusType.Emerald;
					break;
				case "diamond":
					status = StatusType.Diamond;
					break;
			}
			return status;
		}
	}
}
