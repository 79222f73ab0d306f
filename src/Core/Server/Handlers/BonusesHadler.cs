/*
 * Fetches the bonuses list with GET and wraps the reply in BonusesResponse. It sends the bonuses
 * version stored in GamePrefs as a query value.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers
{
    public class BonusesHadler : BaseJsonHandler<EmptyRequest, BonusesResponse>
    {
        private const string METHOD_URL = "/mobile/bonuses/list?version={0}";

        public BonusesHadler(EmptyRequest request) : base(request)
        {}

        public override string GetUrl()
        {
            // -1 is passed to GamePrefs as the default value. A stored 3 yields
            // /mobile/bonuses/list?version=3.
            var ver = GamePrefs.GetInt("bonusesVersion", -1);
            return string.Format(METHOD_URL, ver);
        }

        public override RequestType GetRequestType()
        {
            return RequestType.Get;
        }

        protected override BonusesResponse Deserialize(JObject o)
        {
            return new BonusesResponse(o);
        }
    }
}
