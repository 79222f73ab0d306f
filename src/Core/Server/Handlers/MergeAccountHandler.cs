/*
 * Posts a merge of a social account into the profile and parses the reply.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers {
    /// <summary>
    /// The reply is parsed with InviteSocialFriendsResponse, the same type
    /// InviteSocialFriendsHandler uses.
    /// </summary>
    public sealed class MergeAccountHandler : BaseJsonHandler<MergeAccountRequest, InviteSocialFriendsResponse> {
        private const string METHOD_URL = "/mobile/users/merge-profile";

        public MergeAccountHandler(MergeAccountRequest request) : base(request) {}

        public override string GetUrl() {
            return METHOD_URL;
        }

        public override RequestType GetRequestType() {
            return RequestType.Post;
        }

        protected override InviteSocialFriendsResponse Deserialize(JObject o) {
            return new InviteSocialFriendsResponse(o);
        }
    }
}
