/*
 * Posts a spin for the game named in the request and wraps the reply in SpinResponse.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers {
    public class SpinHandler : BaseJsonHandler<SpinRequest, SpinResponse> {
        private const string METHOD_URL = "/mobile/game/spin/{0}";

        public SpinHandler(SpinRequest request) : base(request) {}

        public override string GetUrl() {
            // The game name is the last path segment, so a game "fruit" posts to
            // /mobile/game/spin/fruit.
            return string.Format(METHOD_URL, Request.Game);
        }

        public override RequestType GetRequestType() {
            return RequestType.Post;
        }

        protected override SpinResponse Deserialize(JObject o) {
            return new SpinResponse(o);
        }
    }
}
