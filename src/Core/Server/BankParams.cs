/*
 * Defines the shapes that server JSON for the cashbox, special offers, status tiers, slot lists
 * and gift-eligible friends is read into. Newtonsoft JsonProperty attributes bind the lowercase
 * JSON keys to these properties, and each list wrapper carries a single "items" array. The two
 * classes that hold a StatusType pass every assigned value back through
 * StatusTypeExt.GetStatusType by name. AllPurchaseItems and UnitySlot.SlotItemsList carry no
 * attributes, so Newtonsoft's default property-name matching applies to them.
 */
using System;
using System.Collections.Generic;

namespace Core.Server
{
	public class AllPurchaseItems
	{
		public string ProductId { get; set; }

		public double Price { get; set; }
	}

	[System.Serializable]
	public class CashboxItem
	{
		/// <summary>
		/// Backing field that lets the Status setter normalise what it stores: the assigned enum's
		/// name is lower-cased and matched by StatusTypeExt.GetStatusType(string), so a value whose
		/// name is not one of Bronze, Silver, Gold, Ruby, Emerald or Diamond is stored as Bronze.
		/// </summary>
		private StatusType _status;

		[Newtonsoft.Json.JsonProperty(PropertyName = "status")]
		public StatusType Status { get { return _status; } set { _status = StatusTypeExt.GetStatusType(value.ToString()); } }

		[Newtonsoft.Json.JsonProperty(PropertyName = "productId")]
		public string ProductId { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "price")]
		public double Price { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "points")]
		public long Points { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "bonus")]
		public long Bonus { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "statusPoints")]
		public long StatusPoints { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "bestOffer")]
		public bool BestOffer { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "popularOffer")]
		public bool PopularOffer { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "defaultOffer")]
		public bool DefaultOffer { get; set; }

		public override string ToString()
		{
			// Multi-line dump for logging; Status is not included in the output.
			return String.Format("CashboxItem:: ProductId [{0}]\nPrice [{1}]\nPoints [{2}]\nBonus [{3}]\nStatusPoints [{4}]\nBestOffer [{5}]\nPopularOffer [{6}]\nDefaultOffer [{7}]", ProductId, Price, Points, Bonus, StatusPoints, BestOffer, PopularOffer, DefaultOffer);
		}
	}

	/// <summary>
	/// Wrapper for the cashbox reply, whose products arrive under the "items" key.
	/// </summary>
	public class CashboxItemsList
	{
		[Newtonsoft.Json.JsonProperty(PropertyName = "items")]
		public List<CashboxItem> Items { get; set; }
	}

	[System.Serializable]
	public class SpecialOfferItem
	{
		[Newtonsoft.Json.JsonProperty(PropertyName = "productId")]
		public string ProductId { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "price")]
		public double Price { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "oldPrice")]
		public double OldPrice { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "points")]
		public long Points { get; set; }

		public override string ToString()
		{
			return String.Format("SpecialOfferItem: Product Id [{0}], price [{1}], old price [{2}], points [{3}]", ProductId, Price, OldPrice, Points);
		}
	}

	public class SpecialOfferItemsList
	{
		[Newtonsoft.Json.JsonProperty(PropertyName = "items")]
		public List<SpecialOfferItem> Items { get; set; }
	}

	[System.Serializable]
	public class StatusesListItem
	{
		private StatusType _status;

		/// <summary>
		/// The JSON "name" key, not "status", feeds Status here, and the setter applies the same
		/// name-based normalisation as CashboxItem.
		/// </summary>
		[Newtonsoft.Json.JsonProperty(PropertyName = "name")]
		public StatusType Status { get { return _status; } set { _status = StatusTypeExt.GetStatusType(value.ToString()); } }

		[Newtonsoft.Json.JsonProperty(PropertyName = "id")]
		public int Id { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "points")]
		public long Points { get; set; }
	}

	/// <summary>
	/// Server slot listing; each entry in "items" becomes a nested SlotItem with a title, a name
	/// and integer level, state and version.
	/// </summary>
	public class ServerSlotList
	{
		[Newtonsoft.Json.JsonProperty(PropertyName = "items")]
		public List<SlotItem> SlotItems { get; set; }

		public class SlotItem
		{
			[Newtonsoft.Json.JsonProperty(PropertyName = "title")]
			public string Title { get; set; }

			[Newtonsoft.Json.JsonProperty(PropertyName = "name")]
			public string Name { get; set; }

			[Newtonsoft.Json.JsonProperty(PropertyName = "level")]
			public int Level { get; set; }

			[Newtonsoft.Json.JsonProperty(PropertyName = "state")]
			public int State { get; set; }

			[Newtonsoft.Json.JsonProperty(PropertyName = "version")]
			public int Version { get; set; }
		}
	}

	public class FriendsForGiftItemsList
	{
		[Newtonsoft.Json.JsonProperty(PropertyName = "items")]
		public List<string> Items { get; set; }
	}
}

namespace UnitySlot
{
	/// <summary>
	/// Slot list with no JSON attributes; each entry pairs a slot id with its full size as a long.
	/// </summary>
	public class SlotItemsList
	{
		public List<SlotItemInfo> Slots { get; set; }

		public class SlotItemInfo
		{
			public string SlotId { get; set; }

			public long SlotFullSize { get; set; }

			public override string ToString()
			{
				return string.Format("<SlotId: [{0}], SlotFullSize: [{1}]>", SlotId, SlotFullSize);
			}
		}
	}
}
