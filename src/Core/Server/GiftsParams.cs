/*
 * Reads the "gifts" array of a reply into GetGiftsItem records, each holding a numeric date, a
 * uuid and a socialId string.
 */
using System;
using System.Collections.Generic;

namespace Core.Server
{
	[System.Serializable]
	public class GetGiftsItem
	{
		[Newtonsoft.Json.JsonProperty(PropertyName = "date")]
		public long Date { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "uuid")]
		public string Uuid { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "socialId")]
		public string SocialId { get; set; }
	}

	public class GetGiftsItemList
	{
		[Newtonsoft.Json.JsonProperty(PropertyName = "gifts")]
		public List<GetGiftsItem> Items { get; set; }
	}
}
