/*
 * Holds the leaderboard reply: an all-time friends ranking and an all-time global ranking, each a
 * list of entries plus the current user's own entry. Each LeaderBoardItem carries a social id,
 * level, rank, balance, gift flag and status.
 */
using System;
using System.Collections.Generic;

namespace Core.Server
{
	[System.Serializable]
	public class LeaderBoardItem
	{
		private StatusType _LeaderBoardStatus;

		[Newtonsoft.Json.JsonProperty(PropertyName = "status")]
		public StatusType LeaderBoardStatus
		{
			get { return _LeaderBoardStatus; }
			// Casts the assigned enum to its number and passes it through GetStatusType(long), so
			// any number outside 1 to 6 is stored as Bronze.
			set { _LeaderBoardStatus = StatusTypeExt.GetStatusType((long)value); }
		}

		[Newtonsoft.Json.JsonProperty(PropertyName = "socialId")]
		public string SocialId { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "level")]
		public long LeaderBoardLevel { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "rank")]
		public long Rank { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "balance")]
		public long LeaderBoardBalance { get; set; }

		/// <summary>
		/// Bound to the JSON key "giftRecieved" exactly as spelled; spelling it any other way here
		/// would stop this value from being read.
		/// </summary>
		[Newtonsoft.Json.JsonProperty(PropertyName = "giftRecieved")]
		public bool GiftSend { get; set; }
	}

	public class LeaderBoardsItemsList
	{
		[Newtonsoft.Json.JsonProperty(PropertyName = "duringAllTimeFriendsRankList")]
		public LeaderBoardsRankList FriendsRankList { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "duringAllTimeRankList")]
		public LeaderBoardsRankList AllGamersRankList { get; set; }
	}

	public class LeaderBoardsRankList
	{
		[Newtonsoft.Json.JsonProperty(PropertyName = "rankList")]
		public List<LeaderBoardItem> RankList { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "userRank")]
		public LeaderBoardItem UserRank { get; set; }
	}
}
