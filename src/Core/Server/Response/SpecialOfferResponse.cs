/*
 * Reads the offer duration, saves the version to GamePrefs and deserializes the whole reply into a
 * SpecialOfferItemsList.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class SpecialOfferResponse: BaseResponse
	{
		public SpecialOfferResponse(JObject o)
			: base(o)
		{
			Duration = JsonUtil.GetInt(o, "duration");
			Version = JsonUtil.GetInt(o, "version");
			SpecialOfferItemsList = JsonConvert.DeserializeObject<SpecialOfferItemsList>(o.ToString());
		}

		public long Duration
		{
			get; set;
		}

		public long Version
		{
			// Backed by "specialOfferItemVersion"; reads -1 until stored, and saved values are
			// truncated to int.
			get { return GamePrefs.GetInt("specialOfferItemVersion", -1);}
			set { GamePrefs.Add("specialOfferItemVersion", (int)value); }
		}

		public SpecialOfferItemsList SpecialOfferItemsList
		{
			get; set;
		}
	}
}
