/*
 * Fetches special product offers with GET and wraps the reply in SpecialOfferResponse. It sends
 * the offer version stored in GamePrefs in the query string.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers {
    public class SpecialOfferHandler : BaseJsonHandler<EmptyRequest, SpecialOfferResponse> {
        private const string METHOD_URL = "/mobile/products/specials?version={0}";

        public SpecialOfferHandler(EmptyRequest request) : base(request) {}

        public override string GetUrl() {
            // -1 is the default passed to GamePrefs. A stored 5 gives
            // /mobile/products/specials?version=5.
            var ver = GamePrefs.GetInt("specialOfferItemVersion", -1);
            return string.Format(METHOD_URL, ver);
        }

        public override RequestType GetRequestType() {
            return RequestType.Get;
        }

        protected override SpecialOfferResponse Deserialize(JObject o) {
            return new SpecialOfferResponse(o);
        }
    }
}
