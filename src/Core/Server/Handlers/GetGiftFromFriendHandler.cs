/*
 * Claims a gift from a friend with GET and wraps the reply in GiftStatusResponse. The gift's uuid
 * and its sender are placed in the query string.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers {
    
    public sealed class GetGiftFromFriendHandler : BaseJsonHandler<GetGiftFromFriendRequest, GiftStatusResponse> {
        private const string METHOD_URL = "/mobile/gift/get?uuid={0}&sender={1}";

        public GetGiftFromFriendHandler(GetGiftFromFriendRequest request) : base(request) {}

        public override string GetUrl() {
            // Both values come straight from the request's public fields. The request adds no
            // parameters of its own.
            return string.Format(METHOD_URL, Request.Uuid, Request.Sender);
        }

        public override RequestType GetRequestType() {
            return RequestType.Get;
        }

        protected override GiftStatusResponse Deserialize(JObject o) {
            return new GiftStatusResponse(o);
        }
    }
}
