/*
 * Posts the emails gathered by EmailCheckerRequest to a fixed check endpoint and wraps the reply
 * in EmailCheckerResponse.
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
    class EmailCheckerHandler : BaseJsonHandler<EmailCheckerRequest,EmailCheckerResponse>
    {
        private const string METHOD_URL = "/mobile/users/android/check-emails";

        public EmailCheckerHandler(EmailCheckerRequest request) : base(request) {}

        public override string GetUrl() {
            return METHOD_URL;
        }

        public override RequestType GetRequestType() {
            return RequestType.Post;
        }

        protected override EmailCheckerResponse Deserialize(JObject o) {
            return new EmailCheckerResponse(o);
        }
    }
}
