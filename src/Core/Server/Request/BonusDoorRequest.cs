/*
 * A door bonus request that can also send a one-time garage key.
 */
using UnitySlot;

namespace Core.Server.Request {
    public sealed class BonusDoorRequest : SlotRequest {
        public BonusDoorRequest() : base("door") {}

        public override void FillRequest(HttpRequest request) {
            base.FillRequest(request);

            // The flag is consumed here: "key"=1 is added once and the flag is cleared. A later
            // fill without setting it again sends no key.
            if (GameState.BonusGame.UseGarageSuperKey) {
                request.AddParam(new HttpParam("key", 1));
                GameState.BonusGame.UseGarageSuperKey = false;
            }
        }
        
    }
}
