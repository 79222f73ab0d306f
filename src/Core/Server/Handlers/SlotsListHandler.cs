/*
 * Fetches the enabled slots for a given bundle version with GET and wraps the reply in
 * SlotsListResponse.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers {
    
    class SlotsListHandler : BaseJsonHandler<EmptyRequest,SlotsListResponse>
    {
        private const string METHOD_URL = "/mobile/slots/enabled";

        /// <summary>
        /// This is set once by the constructor and appended to the URL by each GetUrl call.
        /// </summary>
        private string bundleVersion;
            
        public SlotsListHandler(EmptyRequest request, string bVersion) : base(request)
        {
            bundleVersion = bVersion;
        }

        public override string GetUrl()
        {
            // A version of "1.2" gives /mobile/slots/enabled?bundle=1.2. A null version formats as
            // empty, giving ?bundle=.
            return string.Format("{0}?bundle={1}", METHOD_URL, bundleVersion);
        }

        public override RequestType GetRequestType()
        {
            return RequestType.Get;
        }

        protected override SlotsListResponse Deserialize(JObject o)
        {
            return new SlotsListResponse(o);
        }
    }
}
