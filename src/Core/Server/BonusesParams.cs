/*
 * Maps the server's bonus configuration into BonusesItem, one int per snake_case key such as
 * "invite_vk" or "gift_to_friend", and the wheel of fortune's "items" array into a list of
 * doubles. A key absent from the JSON leaves its int at 0.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Core.Server
{
	[System.Serializable]
	public class BonusesItem
	{
		[Newtonsoft.Json.JsonProperty(PropertyName = "like_gplus")]
		public int LikeGplus { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "like_mm")]
		public int LikeMm { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "like_ok")]
		public int LikeOk { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "invite_sms")]
		public int InviteSms { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "start")]
		public int Start { get; set; }
		
		[Newtonsoft.Json.JsonProperty(PropertyName = "invite_wapp")]
		public int InviteWapp { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "invite_ok")]
		public int InviteOk { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "invite_mm")]
		public int InviteMm { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "like_vk")]
		public int LikeVk { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "invite_email")]
		public int InviteEmail { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "invite_vk")]
		public int InviteVk { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "gift_to_friend")]
		public int GiftToFriend { get; set; }
	}

	/// <summary>
	/// Only the bare values are carried; the list keeps the order of the JSON array, so position is
	/// the only thing that tells entries apart.
	/// </summary>
	public class WheelOfFortuneItems
	{
		[Newtonsoft.Json.JsonProperty(PropertyName = "items")]
		public List<double> Items { get; set; }
	}
}
