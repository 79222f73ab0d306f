/*
 * Fetches the friends that a gift can be sent to, using GET, and wraps the reply in
 * FriendsForGiftResponse.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers {
    public sealed class FriendsForGiftHandler : BaseJsonHandler<FriendsForGiftsRequest, FriendsForGiftResponse> {
        private const string METHOD_URL = "/mobile/users/ok/friends-for-gift?token={0}";

        public FriendsForGiftHandler(FriendsForGiftsRequest request) : base(request) {}

        public override string GetUrl() {
            // Token was Base64-encoded by the FriendsForGiftsRequest constructor. It travels only
            // in this query string, because that request adds no parameters.
            return string.Format(METHOD_URL, Request.Token);
        }

        public override RequestType GetRequestType() {
            return RequestType.Get;
        }

        protected override FriendsForGiftResponse Deserialize(JObject o) {
            return new FriendsForGiftResponse(o);
        }
    }
}
