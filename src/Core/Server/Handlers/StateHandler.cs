/*
 * Reads the saved state of the game named in the request with GET and wraps the reply in
 * StateResponse.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers {
    public sealed class StateHandler : BaseJsonHandler<StateRequest, StateResponse> {
        private const string METHOD_URL = "/mobile/game/state/{0}";

        public StateHandler(StateRequest request) : base(request) {}

        public override string GetUrl() {
            return string.Format(METHOD_URL, Request.Game);
        }

        public override RequestType GetRequestType() {
            // Unlike spins and bonus steps, which post, this reads state with GET.
            return RequestType.Get;
        }

        protected override StateResponse Deserialize(JObject o) {
            return new StateResponse(o);
        }
    }
}
