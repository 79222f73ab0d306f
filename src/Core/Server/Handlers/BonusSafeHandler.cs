/*
 * Builds the POST request for a safe bonus round and wraps the reply in BonusSafeResponse. The
 * URL's first segment is picked by GetGameType, and the second is the request's Game value.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;
using UnitySlot;

namespace Core.Server.Handlers {
    public class BonusSafeHandler : BaseJsonHandler<BonusSafeRequest, BonusSafeResponse> {
        private const string METHOD_URL = "/mobile/game/{0}/{1}";

        public BonusSafeHandler(BonusSafeRequest request) : base(request) {}

        public override string GetUrl() {
            return string.Format(METHOD_URL, GetGameType(), Request.Game);
        }

        public override RequestType GetRequestType() {
            return RequestType.Post;
        }

        protected override BonusSafeResponse Deserialize(JObject o) {
            return new BonusSafeResponse(o);
        }

        private string GetGameType() {
            // For "garage" or "pirate", the first segment is the keyword of the first current
            // super game. Every other game gets "safe", giving /mobile/game/safe/{game}.
            if ( Request.Game == "garage" || Request.Game == "pirate" ) {
                // This stays empty when there are no current super games, so for "pirate" the URL
                // becomes /mobile/game//pirate.
                var result = string.Empty;
                if (GameState.CurrentGame.CurrentSuperGames.Count > 0) {
                    result = GameState.CurrentGame.CurrentSuperGames[0].Keyword;
                }
                return result;
            }
            return "safe";
        }
    }
}
