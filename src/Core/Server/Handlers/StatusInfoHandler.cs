/*
 * Fetches the user's status information from a fixed GET endpoint and wraps the reply in
 * StatusInfoResponse.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;
	
namespace Core.Server.Handlers {
    public sealed class StatusInfoHandler : BaseJsonHandler<EmptyRequest, StatusInfoResponse> {
        private const string METHOD_URL = "/mobile/users/status/info";

        /// <summary>
        /// The EmptyRequest's RealRequiredFields, if set, become the fields parameter.
        /// </summary>
        public StatusInfoHandler(EmptyRequest request) : base(request) {}

        public override string GetUrl() {
            return METHOD_URL;
        }

        public override RequestType GetRequestType() {
            return RequestType.Get;
        }

        protected override StatusInfoResponse Deserialize(JObject o) {
            return new StatusInfoResponse(o);
        }
    }
}
