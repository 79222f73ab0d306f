/*
 * Fetches the gift list with GET and wraps the reply in GetGiftsListResponse. The URL constant is
 * returned as it stands, and the EmptyRequest may add a fields parameter.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers {
    
    public sealed class GetGiftsListHandler : BaseJsonHandler<EmptyRequest, GetGiftsListResponse> {
        private const string METHOD_URL = "/mobile/gift/list?token={0}&recipient={1}";

        public GetGiftsListHandler(EmptyRequest request) : base(request) {}

        public override string GetUrl() {
            return METHOD_URL;
        }

        public override RequestType GetRequestType() {
            return RequestType.Get;
        }

        protected override GetGiftsListResponse Deserialize(JObject o) {
            return new GetGiftsListResponse(o);
        }
    }
}
