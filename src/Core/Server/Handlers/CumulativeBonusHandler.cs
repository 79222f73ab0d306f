/*
 * Requests the accumulative bonus with GET and wraps the reply in CumulativeBonusResponse. The URL
 * is fixed and carries fortune=true in every call.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;
using UnitySlot;

namespace Core.Server.Handlers {
    public sealed class CumulativeBonusHandler : BaseJsonHandler<EmptyRequest, CumulativeBonusResponse> {
        private const string METHOD_URL = "/mobile/bonus/accumulative?fortune=true";

        /// <summary>
        /// Callers pass nothing, because the handler builds its own EmptyRequest.
        /// </summary>
        public CumulativeBonusHandler() : base(new EmptyRequest()) {}

        public override string GetUrl() {
            return METHOD_URL;
        }

        public override RequestType GetRequestType() {
            return RequestType.Get;
        }

        protected override CumulativeBonusResponse Deserialize(JObject o) {
            return new CumulativeBonusResponse(o);
        }
    }
}
