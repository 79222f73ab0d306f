/*
 * Parses bonus cashbox items from the whole reply and saves the reply's version to GamePrefs.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class BonusCashboxItemsResponse: BaseResponse
	{
		public BonusCashboxItemsResponse(JObject o)
			: base(o)
		{
			Version = JsonUtil.GetInt(o, "version");
			BonusCashboxItems = JsonConvert.DeserializeObject<CashboxItemsList>(o.ToString());
		}
		
		public long Version
		{
			// Version lives in GamePrefs, not in this object; it reads -1 until a version has been
			// stored, and setting it truncates to int.
			get { return GamePrefs.GetInt(GetVersionKey(), -1);}
			set { GamePrefs.Add(GetVersionKey(), (int)value); }
		}

		string GetVersionKey()
		{
			return "bonusCashboxItemVersion";
		}

		public CashboxItemsList BonusCashboxItems
		{
			get; set;
		}
	}
}
