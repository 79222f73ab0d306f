/*
 * Posts a free-spin step for the game named in the request and wraps the reply in
 * FreeGameResponse.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers {
    public sealed class FreeGameHandler : BaseJsonHandler<FreeGameRequest, FreeGameResponse> {
        /// <summary>
        /// This uses the freeSpin path. FruitFreegameHandler takes the same request type but posts
        /// to freeGame instead.
        /// </summary>
        private const string METHOD_URL = "/mobile/game/freeSpin/{0}";

        public FreeGameHandler(FreeGameRequest request) : base(request) {}

        public override string GetUrl() {
            return string.Format(METHOD_URL, Request.Game);
        }

        public override RequestType GetRequestType() {
            return RequestType.Post;
        }

        protected override FreeGameResponse Deserialize(JObject o) {
            return new FreeGameResponse(o);
        }
    }
}
