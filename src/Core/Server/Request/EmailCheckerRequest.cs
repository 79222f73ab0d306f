/*
 * Sends a list of emails as one comma-joined parameter.
 */
namespace Core.Server.Request
{
    public sealed class EmailCheckerRequest : BaseRequest
    {
        string[] emails;

        public EmailCheckerRequest (string[] emails) {
            this.emails = emails;
        }

        public override void FillRequest(HttpRequest request)
        {
            // Two entries are sent as "first,second" in one emails parameter.
            request.AddParam (new HttpParam ("emails", string.Join (",", emails)));
        }
    }
}
