/*
 * Fetches the wheel-of-fortune prizes from a fixed GET endpoint and wraps the reply in
 * WheelOfFortuneResponse.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers {
    public sealed class WheelOfFortuneHandler : BaseJsonHandler<EmptyRequest, WheelOfFortuneResponse> {
        private const string METHOD_URL = "/mobile/fortune/prizes";

        /// <summary>
        /// No caller input is needed, so the handler builds its own EmptyRequest.
        /// </summary>
        public WheelOfFortuneHandler() : base(new EmptyRequest()) {}

        public override string GetUrl() {
            return METHOD_URL;
        }

        public override RequestType GetRequestType() {
            return RequestType.Get;
        }

        protected override WheelOfFortuneResponse Deserialize(JObject o) {
            return new WheelOfFortuneResponse(o);
        }
    }
}
