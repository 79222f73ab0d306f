/*
 * Posts friend invitations through a social network and wraps the reply in
 * InviteSocialFriendsResponse. The network name is a URL segment, while the token and recipients
 * go in the body.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;
using UnitySlot;

namespace Core.Server.Handlers {
    public sealed class InviteSocialFriendsHandler : BaseJsonHandler<InviteSocialFriendsRequest, InviteSocialFriendsResponse> {
        private const string METHOD_URL = "/mobile/bonus/invite/via-social-net/{0}";

        public InviteSocialFriendsHandler(InviteSocialFriendsRequest request) : base(request) {}

        public override string GetUrl() {
            // SocialTypeName is "vk" or "ok" as set by the request constructor, giving for example
            // /mobile/bonus/invite/via-social-net/vk.
            return string.Format(METHOD_URL, Request.SocialTypeName);
        }

        public override RequestType GetRequestType() {
            return RequestType.Post;
        }

        protected override InviteSocialFriendsResponse Deserialize(JObject o) {
            return new InviteSocialFriendsResponse(o);
        }
    }
}
