/*
 * View state for the start of free games; it only hides the common reel UI, ignores its arguments
 * and does nothing on exit.
 */
using UnityEngine;
using Scripts.UI.Slots.Shared.StateMachine;

namespace Slots.Scripts.UI.Slots.Dolphins.ReelsState {
    public class FreeGamesStartState : MonoBehaviour, IStateMachineState {
        [SerializeField] private GameObject commonRoot;

        #region IReelsState implementation

        public void OnStartState(IStateMachine stateMachine, params object[] args) {
            commonRoot.SetActive(false);
        }

        public void OnEndState() {
        }

        #endregion
    }
}
