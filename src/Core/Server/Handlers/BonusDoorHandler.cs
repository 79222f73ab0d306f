/*
 * Builds the POST request for a door bonus round and wraps the reply in BonusDoorResponse. GetUrl
 * builds the path from two parts: the first segment comes from GetGameType and the second from the
 * request's Game value, both read each time GetUrl is called.
 */
using Core.Server.Request;
using Core.Server.Response;
using Json;
using Newtonsoft.Json.Linq;
using UnitySlot;

namespace Core.Server.Handlers {
    public class BonusDoorHandler : BaseJsonHandler<BonusDoorRequest, BonusDoorResponse> {
        private const string METHOD_URL = "/mobile/game/{0}/{1}";

        /// <summary>
        /// This is the first URL segment unless the garage rule in GetGameType applies. Passing
        /// door2 as true to the constructor changes it to "door2".
        /// </summary>
        private string game = "door";

        public BonusDoorHandler(BonusDoorRequest request, bool door2 = false) : base(request) {
            if (door2) game = "door2";
        }

        public override string GetUrl() {
            return string.Format(METHOD_URL, GetGameType(), Request.Game);
        }

        public override RequestType GetRequestType() {
            return RequestType.Post;
        }

        protected override BonusDoorResponse Deserialize(JObject o) {
            return new BonusDoorResponse(o);
        }

        private string GetGameType() {
            // The first current super game's keyword replaces the field only when the game is
            // "garage" and at least one super game exists. For "garage" with an empty list, the
            // URL is /mobile/game/door/garage.
            if (Request.Game == "garage" && GameState.CurrentGame.CurrentSuperGames.Count > 0)
                return GameState.CurrentGame.CurrentSuperGames[0].Keyword;
            return game;
        }
    }
}
