/*
 * Sends one "version" parameter holding the string given to the constructor.
 */
namespace Core.Server.Request {
    public sealed class BundleVersionRequest : BaseRequest {

        string version;

        public BundleVersionRequest (string version) {
            this.version = version;
        }

        public override void FillRequest (HttpRequest request) {
            request.AddParam (new HttpParam ("version", version));
        }
    }
}
