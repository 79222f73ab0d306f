/*
 * Posts a card-doubling step for the game named in the request. The reply is wrapped in
 * FiveCardsDoubleResponse.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers {
    public sealed class FiveCardsDoubleHandler : BaseJsonHandler<CardsDoubleRequest, FiveCardsDoubleResponse> {
        /// <summary>
        /// RedBlackDoubleHandler uses the same path and request type. The two handlers differ only
        /// in the response type they build from the reply.
        /// </summary>
        private const string METHOD_URL = "/mobile/game/double/{0}";

        public FiveCardsDoubleHandler(CardsDoubleRequest request) : base(request) {}

        public override string GetUrl() {
            return string.Format(METHOD_URL, Request.Game);
        }

        public override RequestType GetRequestType() {
            return RequestType.Post;
        }

        protected override FiveCardsDoubleResponse Deserialize(JObject o) {
            return new FiveCardsDoubleResponse(o);
        }
    }
}
