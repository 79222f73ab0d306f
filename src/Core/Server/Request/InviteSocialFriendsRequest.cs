/*
 * Carries the network name for the URL, and the token and recipients for the body, of a friend
 * invitation.
 */
using Json;


namespace Core.Server.Request {
    public sealed class InviteSocialFriendsRequest : BaseRequest {

        /// <summary>
        /// This is public so that the handler can read it as a URL segment.
        /// </summary>
        public string SocialTypeName;

        private string token;
        private string recipients;


        public InviteSocialFriendsRequest(SocialType socialType, string token, 
                                          string recipient) {
            // Only Vk and Ok are mapped, to "vk" and "ok".
            switch (socialType) {
            case SocialType.Vk:
                this.SocialTypeName = "vk";
                break;
            case SocialType.Ok:
                this.SocialTypeName = "ok";
                break;
            }

            this.token      = token;
            recipients = recipient;
        }
        
        public override void FillRequest(HttpRequest request){
            request.AddParam(new HttpParam("token", token));
            request.AddParam(new HttpParam("recipients", recipients));
        }
    }
}
