/*
 * View state that previews the active paylines. On start it enables forEnable, disables forDisable
 * and activates the first N line objects, where N is args[0]. On end it reverses both groups and
 * logs null entries, but leaves the line objects as they are.
 */
using UnityEngine;
using Scripts.UI.Slots.Shared.StateMachine;

namespace Slots.Scripts.UI.Slots.Dolphins.ReelsState {
    public class ShowLinesState : MonoBehaviour, IStateMachineState {
        [SerializeField] private GameObject[] forEnable;
        [SerializeField] private GameObject[] forDisable;
        [SerializeField] private GameObject[] lines;

        #region IReelsState implementation

        public void OnStartState(IStateMachine stateMachine, params object[] args) {
            // With no args nothing changes, yet OnEndState still reverses both groups on exit.
            if (args == null || args.Length == 0) {
                return;
            }

            foreach (var e in forEnable) {
                e.SetActive(true);
            }

            foreach (var e in forDisable) {
                e.SetActive(false);
            }

            // args[0] must be a boxed int; GameProcess._LinesMessage passes the current line
            // count.
            var lineCount = (int)args[0];
            ShowLine(lineCount);
        }

        public void OnEndState() {
            for (var i = 0; i < forEnable.Length; i++) {
		        if (forEnable[i] != null)
		        {
                    forEnable[i].SetActive(false);
                }
	            else
	            {
	                LogUtil.E(this, string.Format("Dolphins: forEnable[{0}] is null", i));
	            }
            }

            for (var i = 0; i < forDisable.Length; i++) {
			    if (forDisable[i] != null) {
                    forDisable[i].SetActive(true);
                }
			    else {
			        LogUtil.E(this, string.Format("Dolphins: forDisable[{0}] is null", i));
			    }
            }
        }

        #endregion

        /// <summary>
        /// A count of 5 activates lines[0] to lines[4].
        /// </summary>
        private void ShowLine(int line) {
            for (var i = 0; i < lines.Length; i++) {
                lines[i].SetActive(i < line);
            }
        }
    }
}
