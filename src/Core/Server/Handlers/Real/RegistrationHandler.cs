/*
 * Posts a new user registration and wraps the reply in RegistrationResponse. The platform segment
 * of the URL follows the session's user agent value.
 */
using System;
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers.Real {
    
    public sealed class RegistrationHandler : BaseJsonHandler<RegisterUserRequest, RegistrationResponse> {
        private const string METHOD_URL = "/mobile/users/{0}/create";

        public RegistrationHandler(RegisterUserRequest request) : base(request) {}

        public override string GetUrl() {
            // This is an exact, case-sensitive match against "ios": that value gives
            // /mobile/users/ios/create, and every other value, including "iOS", gives android.
            var isIos = SessionData.Instance.UserAgentHeaderVal.Equals("ios");
            return string.Format(METHOD_URL, isIos ? "ios" : "android");
        }

        public override RequestType GetRequestType() {
            return RequestType.Post;
        }

        protected override RegistrationResponse Deserialize(JObject o) {
            return new RegistrationResponse(o);
        }
    }
}
