using UnitySlot;

namespace Slots.Scripts.UI.Slots.Monkey2
{
    /// <summary>
    /// The mushroom beside the monkey; its states are the animator's "state" values.
    /// </summary>
    public class MushroomAnimatorController : AniStateController
    {
        public enum State
        {
            Idle,
            Fun,
            JumpOutOfPan
        }
    }
}
