using System;
using System.Text;
using Json;


namespace Core.Server.Request {
    
    /// <summary>
    /// The token goes into the URL and is stored Base64-encoded from its ASCII bytes; no body
    /// parameters.
    /// </summary>
    public sealed class LeaderBoardRequest : BaseRequest  
    {
        public string Token;
        
        public LeaderBoardRequest(string token) 
        {
            Token    = Convert.ToBase64String (Encoding.ASCII.GetBytes (token));
        }

        public override void FillRequest(HttpRequest request){}
    }
}
