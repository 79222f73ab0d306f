/*
 * Fetches ranking lists with GET, passing the request's token in the query string, and wraps the
 * reply in LeaderBoardResponse.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers {
    public sealed class LeaderBoardHandler : BaseJsonHandler<LeaderBoardRequest, LeaderBoardResponse>
    {
        private const string METHOD_URL = "/mobile/users/ok/ranking-lists?token={0}";

        public LeaderBoardHandler(LeaderBoardRequest request) : base(request) {}

        public override string GetUrl() {
            // Token is already Base64-encoded by the LeaderBoardRequest constructor. The request
            // adds no other parameters.
            return string.Format(METHOD_URL, Request.Token);
        }

        public override RequestType GetRequestType() {
            return RequestType.Get;
        }

        protected override LeaderBoardResponse Deserialize(JObject o) {
            return new LeaderBoardResponse(o);
        }
    }
}
