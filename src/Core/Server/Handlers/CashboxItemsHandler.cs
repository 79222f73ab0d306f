/*
 * Fetches the cashbox product list with GET and wraps the reply in CashboxItemsResponse. It sends
 * the product version stored in GamePrefs in the query string.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers {
    public class CashboxItemsHandler : BaseJsonHandler<EmptyRequest, CashboxItemsResponse> {
            
        private const string METHOD_URL = "/mobile/products/list?version={0}";

        public CashboxItemsHandler(EmptyRequest request) : base(request) {}

        public override string GetUrl() {
            // -1 is the default passed to GamePrefs. A stored 12 gives
            // /mobile/products/list?version=12.
            var ver = GamePrefs.GetInt("cashboxItemVersion", -1);
            return string.Format(METHOD_URL, ver);
        }

        public override RequestType GetRequestType() {
            return RequestType.Get;
        }

        protected override CashboxItemsResponse Deserialize(JObject o) {
            return new CashboxItemsResponse(o);
        }
    }
}
