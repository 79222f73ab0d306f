/*
 * Fetches the user's info from a fixed GET endpoint and wraps the reply in UserDataResponse.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;
using UnitySlot;

namespace Core.Server.Handlers
{
    /// <summary>
    /// With no access modifier, this class is internal to its assembly.
    /// </summary>
    class UserDataHandler : BaseJsonHandler<EmptyRequest,UserDataResponse>
    {
        private const string METHOD_URL = "/mobile/users/info";

        public UserDataHandler(EmptyRequest request) : base(request) {}

        public override string GetUrl() {
            return METHOD_URL;
        }

        public override RequestType GetRequestType() {
            return RequestType.Get;
        }

        protected override UserDataResponse Deserialize(JObject o) {
            return new UserDataResponse(o);
        }
    }
}
