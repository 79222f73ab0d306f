/*
 * View state that hides the common reel UI while active and shows it again on exit. If the root is
 * unassigned, it logs an error instead of showing it.
 */
using UnityEngine;
using Scripts.UI.Slots.Shared.StateMachine;

namespace Slots.Scripts.UI.Slots.Dolphins.ReelsState {
    public class EmptyState : MonoBehaviour, IStateMachineState {
        [SerializeField] private GameObject commonRoot;

        #region IReelsState implementation

        public void OnStartState(IStateMachine stateMachine, params object[] args) {
            commonRoot.SetActive(false);
        }

        public void OnEndState() {
	        if (commonRoot != null)
	        {
		        commonRoot.SetActive(true);
	        }
	        else
	        {
                LogUtil.E(this, "Dolphins: commonRoot is null");
            }
        }

        #endregion
    }
}
