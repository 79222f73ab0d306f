/*
 * Holds a gift uuid and a sender for the handler's query string, and adds no body parameters.
 */
using Json;


namespace Core.Server.Request {
    public sealed class GetGiftFromFriendRequest : BaseRequest 
    {
        public string Uuid;
        public string Sender;
        

        public GetGiftFromFriendRequest (string uuid, string sender) {
            this.Uuid   = uuid;
            this.Sender = sender;
        }
        
        public override void FillRequest(HttpRequest request){}
    }
}
