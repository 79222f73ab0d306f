/*
 * Posts a red-or-black doubling step for the game named in the request and wraps the reply in
 * RedBlackDoubleResponse.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers {
    public sealed class RedBlackDoubleHandler : BaseJsonHandler<CardsDoubleRequest, RedBlackDoubleResponse> {
        /// <summary>
        /// FiveCardsDoubleHandler shares this path and request type. Only the response class
        /// differs.
        /// </summary>
        private const string METHOD_URL = "/mobile/game/double/{0}";

        public RedBlackDoubleHandler(CardsDoubleRequest request) : base(request) {}

        public override string GetUrl() {
            return string.Format(METHOD_URL, Request.Game);
        }

        public override RequestType GetRequestType() {
            return RequestType.Post;
        }

        protected override RedBlackDoubleResponse Deserialize(JObject o) {
            return new RedBlackDoubleResponse(o);
        }
    }
}
