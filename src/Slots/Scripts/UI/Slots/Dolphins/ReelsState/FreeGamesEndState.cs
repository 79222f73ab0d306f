/*
 * View state for the end of free games: it hides the common reel UI and shows the free-games
 * prize.
 */
using UnityEngine;
using Scripts.UI.Slots.Shared.StateMachine;

namespace Slots.Scripts.UI.Slots.Dolphins.ReelsState {
    public class FreeGamesEndState : MonoBehaviour, IStateMachineState {
        [SerializeField] private GameObject commonRoot;
        [SerializeField] private UILabel freeGamesPrize;

        #region IReelsState implementation

        public void OnStartState(IStateMachine stateMachine, params object[] args) {
            commonRoot.SetActive(false);

            // GameProcessFree passes (freeGamesUsed, freeGamesWin), so args[1] is a boxed ulong;
            // unboxing needs exactly that type. With fewer than two args, the prize text stays
            // unchanged.
            if (args == null || args.Length < 2) {
                return;
            }

            var freeGamesWin = (ulong) args[1];
            freeGamesPrize.text = StringUtil.FormatMoney(freeGamesWin);
        }

        public void OnEndState() {
        }

        #endregion
    }
}
