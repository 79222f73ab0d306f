/*
 * Posts a fruit free-game step for the game named in the request and wraps the reply in
 * FruitFreeGameResponse.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers
{
    public sealed class FruitFreegameHandler : BaseJsonHandler<FreeGameRequest, FruitFreeGameResponse>
    {
        /// <summary>
        /// The path segment is freeGame, not freeSpin, which sets this handler apart from
        /// FreeGameHandler for the same request type.
        /// </summary>
        private const string METHOD_URL = "/mobile/game/freeGame/{0}";

        public FruitFreegameHandler(FreeGameRequest request) : base(request) {}

        public override string GetUrl()
        {
            return string.Format(METHOD_URL, Request.Game);
        }

        public override RequestType GetRequestType()
        {
            return RequestType.Post;
        }

        protected override FruitFreeGameResponse Deserialize(JObject o)
        {
            return new FruitFreeGameResponse(o);
        }
    }
}
