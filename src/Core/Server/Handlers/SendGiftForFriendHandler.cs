/*
 * Posts a gift for a friend to a fixed endpoint and wraps the reply in GiftStatusResponse.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers {
    public sealed class SendGiftForFriendHandler : BaseJsonHandler<SendGiftForFriendRequest, GiftStatusResponse> {
        private const string METHOD_URL = "/mobile/gift/ok/send";

        public SendGiftForFriendHandler(SendGiftForFriendRequest request) : base(request) {}

        public override string GetUrl() {
            return METHOD_URL;
        }

        public override RequestType GetRequestType() {
            return RequestType.Post;
        }

        /// <summary>
        /// GetGiftFromFriendHandler uses the same response type, so sending and claiming share one
        /// status shape.
        /// </summary>
        protected override GiftStatusResponse Deserialize(JObject o) {
            return new GiftStatusResponse(o);
        }
    }
}
