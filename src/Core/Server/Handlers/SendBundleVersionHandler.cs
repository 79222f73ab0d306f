/*
 * Posts the client's bundle version, set by BundleVersionRequest, to a fixed endpoint. The reply
 * is wrapped in EmptyResponse.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;
	
namespace Core.Server.Handlers {
    public class SendBundleVersionHandler : BaseJsonHandler<BundleVersionRequest, EmptyResponse> {

        private const string METHOD_URL = "/mobile/users/bundle-version";

        public SendBundleVersionHandler(BundleVersionRequest request) : base(request) {}

        public override string GetUrl() {
            return METHOD_URL;
        }

        public override RequestType GetRequestType() {
            return RequestType.Post;
        }

        /// <summary>
        /// The reply still goes through EmptyResponse, so the flow matches the handlers that do
        /// read data.
        /// </summary>
        protected override EmptyResponse Deserialize(JObject o) {
            return new EmptyResponse(o);
        }
    }
}
