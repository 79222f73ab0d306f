/*
 * Base for request bodies: each subclass writes its parameters in FillRequest. A shared helper can
 * add a comma-joined fields list.
 */
using System;

namespace Core.Server.Request {

    [Serializable]
    public abstract class BaseRequest {

        public abstract void FillRequest(HttpRequest request);

        protected BaseRequest() {}

        public string[] RealRequiredFields { get; set; }

        protected void FillRequestByFields(HttpRequest request) {
            // This is skipped when the array is null or empty. For example, ["name","level"] adds
            // fields=name,level.
            if(RealRequiredFields != null && RealRequiredFields.Length > 0) {
                request.AddParam(new HttpParam("fields", string.Join(",", this.RealRequiredFields)));
            }
        }
    }
}
