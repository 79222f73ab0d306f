/*
 * Sends the user's login under a parameter name chosen by platform.
 */
using Json;
using System;

using UnitySlot;

namespace Core.Server.Request {
    public sealed class RegisterUserRequest : BaseRequest {

        private string login;
        
        public RegisterUserRequest(string login) {
            this.login    = login;
        }
        
        public override void FillRequest(HttpRequest request)
        {
            // An exact "ios" user agent sends it as "login". Any other value sends it as "email",
            // which is the same check RegistrationHandler uses.
            if(SessionData.Instance.UserAgentHeaderVal.Equals("ios"))
            {
                request.AddParam(new HttpParam("login", login));
            }
            else
            {
                request.AddParam(new HttpParam("email", login));
            }
        }
    }
}
