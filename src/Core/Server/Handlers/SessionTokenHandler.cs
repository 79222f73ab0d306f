/*
 * Opens a session with GET on a fixed endpoint and wraps the reply in SessionTokenResponse.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;
	
namespace Core.Server.Handlers {
    
    public sealed class SessionTokenHandler : BaseJsonHandler<EmptyRequest, SessionTokenResponse> {
        private const string METHOD_URL = "/mobile/users/init-session";

        public SessionTokenHandler(EmptyRequest request) : base(request) {}

        public override string GetUrl() {
            return METHOD_URL;
        }

        public override RequestType GetRequestType() {
            // No body is sent. Only the fields parameter of the EmptyRequest, if any, is added.
            return RequestType.Get;
        }

        protected override SessionTokenResponse Deserialize(JObject o) {
            return new SessionTokenResponse(o);
        }
    }
}
