using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Server {
    /// <summary>
    /// The parameters a request fills in, sent as an application/x-www-form-urlencoded body.
    /// </summary>
    public sealed class HttpRequest {
        private readonly List<HttpParam> parameters = new List<HttpParam>();

        public void AddParam(HttpParam param) {
            parameters.Add(param);
        }

        public string ToFormBody() {
            return string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Name) + "=" + Uri.EscapeDataString(p.Value)));
        }
    }
}
