/*
 * View state machine for the reel display states that GameProcess selects by index; its behavior
 * comes from BaseStateMachine.
 */
using Scripts.UI.Slots.Shared.StateMachine;

namespace Slots.Scripts.UI.Slots.Dolphins.ReelsState {
    public class ReelsView : BaseStateMachine {
    }
}
