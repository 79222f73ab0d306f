/*
 * Deserializes the whole reply into CashboxItems and stores its version in GamePrefs.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Response
{
	public sealed class CashboxItemsResponse: BaseResponse
	{
		public CashboxItemsResponse(JObject o)
			: base(o)
		{
			Version = JsonUtil.GetInt(o, "version");
			CashboxItems = JsonConvert.DeserializeObject<CashboxItemsList>(o.ToString());
		}
		
		public long Version
		{
			// Backed by the "cashboxItemVersion" preference; -1 means none stored, and values are
			// truncated to int when saved.
			get { return GamePrefs.GetInt("cashboxItemVersion", -1);}
			set { GamePrefs.Add("cashboxItemVersion", (int)value); }
		}

		public CashboxItemsList CashboxItems
		{
			get; set;
		}
	}
}
