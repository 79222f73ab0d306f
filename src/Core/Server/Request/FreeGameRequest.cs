/*
 * A slot request built with the "freegame" name and no extra parameters.
 */
using UnitySlot;

namespace Core.Server.Request {
    public sealed class FreeGameRequest : SlotRequest {
        public FreeGameRequest()  : base("freegame") {}

    }
}
