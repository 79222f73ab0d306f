/*
 * Fetches bonus products with a GET whose URL embeds the "bonuses" category and a locally stored
 * version number.
 */
using Core.Server.Handlers;
using Core.Server.Request;
using Core.Server.Response;

using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers
{
	public class BonusCashboxItemsHandler : BaseJsonHandler<EmptyRequest, BonusCashboxItemsResponse>
	{
		public BonusCashboxItemsHandler(EmptyRequest request)
			: base(request)
		{
		}

		private const string METHOD_URL = @"/mobile/products/{0}?version={1}";

		public override string GetUrl()
		{
			// When GamePrefs returns the -1 default, the URL becomes
			// "/mobile/products/bonuses?version=-1".
			int version = GamePrefs.GetInt("bonusCashboxItemVersion", -1);
			return string.Format(METHOD_URL, "bonuses", version);
		}

		public override RequestType GetRequestType()
		{
			return RequestType.Get;
		}

		protected override BonusCashboxItemsResponse Deserialize(JObject o)
		{
			return new BonusCashboxItemsResponse(o);
		}
	}
}
