/*
 * Sends the social id, network type and token that bind a social account. The token is stored
 * Base64-encoded.
 */
using System;
using System.Text;
using Json;


namespace Core.Server.Request {
    
    public sealed class BindSocialInfoRequest : BaseRequest {

        private string socialId;
        private string networkType;
        private string token;

        public BindSocialInfoRequest(string socialId, string networkType, string token) {
            this.socialId    = socialId;
            this.networkType = networkType;
            // The token is turned into ASCII bytes and then Base64, so "abc" becomes "YWJj".
            // Non-ASCII characters become '?', and a null token throws.
            this.token       = Convert.ToBase64String (Encoding.ASCII.GetBytes(token));
        }

        public override void FillRequest(HttpRequest request){
            request.AddParam(new HttpParam("socialId", socialId));
            request.AddParam(new HttpParam("networkType", networkType));
            request.AddParam(new HttpParam("token", token));
        }
    }
}
