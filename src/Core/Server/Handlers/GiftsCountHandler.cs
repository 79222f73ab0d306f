/*
 * Reads the gift count from a fixed GET endpoint and wraps the reply in GiftsCountResponse.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;
	
namespace Core.Server.Handlers {
    
    public sealed class GiftsCountHandler : BaseJsonHandler<EmptyRequest, GiftsCountResponse> {
            
        private const string METHOD_URL = "/mobile/gift/v2/count";

        /// <summary>
        /// The given EmptyRequest can carry RealRequiredFields, which are sent as a comma-joined
        /// fields parameter.
        /// </summary>
        public GiftsCountHandler(EmptyRequest request) : base(request) {}

        public override string GetUrl() {
            return METHOD_URL;
        }

        public override RequestType GetRequestType() {
            return RequestType.Get;
        }

        protected override GiftsCountResponse Deserialize(JObject o) {
            return new GiftsCountResponse(o);
        }
    }
}
