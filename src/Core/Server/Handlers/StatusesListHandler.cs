/*
 * Fetches the statuses list with GET and wraps the reply in StatusesListResponse. It sends the
 * list version stored in GamePrefs in the query string.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers
{
    public class StatusesListHandler : BaseJsonHandler<EmptyRequest, StatusesListResponse>
    {	
        private const string METHOD_URL = "/mobile/statuses/list?version={0}";

        public StatusesListHandler(EmptyRequest request) : base(request) {}

        public override string GetUrl()
        {
            // -1 is the default passed to GamePrefs. A stored 2 gives
            // /mobile/statuses/list?version=2.
            var ver = GamePrefs.GetInt("statusesListVersion", -1);
            return string.Format(METHOD_URL, ver);
        }

        public override RequestType GetRequestType()
        {
            return RequestType.Get;
        }

        protected override StatusesListResponse Deserialize(JObject o)
        {
            return new StatusesListResponse(o);
        }

    }
}
