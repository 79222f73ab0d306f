/*
 * Fetches a user's friends from a social network with GET and wraps the reply in
 * SocialFriendsResponse. Both the network type and the token are path segments.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;	
 
namespace Core.Server.Handlers {
    public class SocialFriendsHandler : BaseJsonHandler<SocialFriendsRequest, SocialFriendsResponse> {
        private const string METHOD_URL = "/mobile/users/social-friends/{0}/{1}";

        public SocialFriendsHandler(SocialFriendsRequest request) : base(request) {}

        public override string GetUrl() {
            // The values come from the request's _SocialType and _SocialToken members, in that
            // order, for example /mobile/users/social-friends/{type}/{token}.
            return string.Format(METHOD_URL, Request._SocialType, Request._SocialToken);
        }

        public override RequestType GetRequestType() {
            return RequestType.Get;
        }

        protected override SocialFriendsResponse Deserialize(JObject o) {
            return new SocialFriendsResponse(o);
        }
    }
}
