/*
 * Fetches the FTP configuration from a fixed GET endpoint and wraps the reply in FtpUrlResponse.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers {
    public sealed class GetFtpUrlHandler : BaseJsonHandler<EmptyRequest, FtpUrlResponse> {
        private const string METHOD_URL = "/mobile/config/ftp";

        /// <summary>
        /// No input is needed, so the handler supplies its own EmptyRequest.
        /// </summary>
        public GetFtpUrlHandler() : base(new EmptyRequest()) {}

        public override string GetUrl() {
            return METHOD_URL;
        }

        public override RequestType GetRequestType() {
            return RequestType.Get;
        }

        protected override FtpUrlResponse Deserialize(JObject o) {
            return new FtpUrlResponse(o);
        }
    }

}
