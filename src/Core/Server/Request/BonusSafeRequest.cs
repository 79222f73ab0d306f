/*
 * A slot request built with the "safe" name and no extra parameters.
 */
using UnitySlot;

namespace Core.Server.Request {
    public sealed class BonusSafeRequest : SlotRequest {
        public BonusSafeRequest() : base("safe") {}
    }
}
