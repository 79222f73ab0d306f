/*
 * Holds a social token that is Base64-encoded at construction and read by the handler for the
 * query string.
 */
using System;
using System.Text;
using Json;


namespace Core.Server.Request {
    
    public sealed class FriendsForGiftsRequest : BaseRequest 
    {
        public string Token;
        
        public FriendsForGiftsRequest(string token) 
        {
            // The token is ASCII-encoded and then Base64-encoded. A null token throws.
            Token    = Convert.ToBase64String (Encoding.ASCII.GetBytes (token));
        }

        public override void FillRequest(HttpRequest request){}
    }
}
