/*
 * Sends the social id, network type and token used to merge a social account into the profile.
 */
using Json;

namespace Core.Server.Request {
    
    public sealed class MergeAccountRequest : BaseRequest {

        private string socialId;
        private string networkType;
        private string token;

        public MergeAccountRequest (string socialId, SocialType socialType, 
                                    string token) {
            this.socialId = socialId;

            // Vk maps to "vk", and Ok or any other value maps to "ok".
            switch (socialType) {
            case SocialType.Vk:
                this.networkType = "vk";
                break;
            case SocialType.Ok:
                this.networkType = "ok";
                break;
            default:
                this.networkType = "ok"; 
                break;
            }
            // The token is stored as given, without the Base64 step that BindSocialInfoRequest
            // applies.
            this.token = token;
        }
        
        public override void FillRequest(HttpRequest request){
            request.AddParam(new HttpParam("socialId", socialId));
            request.AddParam(new HttpParam("networkType", networkType));
            request.AddParam(new HttpParam("token", token));
        }
    }
}
