/*
 * A request with no body apart from the optional fields list from BaseRequest.
 */
namespace Core.Server.Request {
    public sealed class EmptyRequest : BaseRequest {    
        public EmptyRequest() {}

        public override void FillRequest(HttpRequest request) {
            this.FillRequestByFields(request);
        }

    }
}
