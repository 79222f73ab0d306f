/*
 * Asks with GET for the advert data of one bonus type and wraps the reply in
 * AdColonyRequiredLevelResponse. The bonus type is stored when the handler is built and put into
 * the query string.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;
using UnitySlot;

namespace Core.Server.Handlers {
    public class GetAdColonyRequiredLevelHandler : BaseJsonHandler<EmptyRequest, AdColonyRequiredLevelResponse> {
        private const string METHOD_URL = "/mobile/bonuses/advert/get?bonus={0}";
            
        /// <summary>
        /// This is fixed by the constructor and read by every GetUrl call.
        /// </summary>
        BonusesType bonusType;

        public GetAdColonyRequiredLevelHandler(EmptyRequest request, BonusesType bonusType) : base(request) {
            this.bonusType = bonusType;
        }

        public override string GetUrl() {
            // Enum ToString gives the member's name, so a member Foo yields ?bonus=Foo.
            return string.Format(METHOD_URL, bonusType.ToString());
        }

        public override RequestType GetRequestType() {
            return RequestType.Get;
        }

        protected override AdColonyRequiredLevelResponse Deserialize(JObject o) {
            return new AdColonyRequiredLevelResponse(o);
        }
    }
}
