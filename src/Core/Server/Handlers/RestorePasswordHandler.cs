/*
 * Sends a password restore to a fixed endpoint and wraps the reply in PasswordResponse.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers {
    public sealed class RestorePasswordHandler : BaseJsonHandler<RestorePasswordRequest, PasswordResponse> {
        private const string METHOD_URL = "/mobile/users/restore";

        public RestorePasswordHandler(RestorePasswordRequest request) : base(request) {}

        public override string GetUrl() {
            return METHOD_URL;
        }

        public override RequestType GetRequestType() {
            // This is the only handler among these that uses PUT.
            return RequestType.Put;
        }

        protected override PasswordResponse Deserialize(JObject o) {
            return new PasswordResponse(o);
        }
    }
}
