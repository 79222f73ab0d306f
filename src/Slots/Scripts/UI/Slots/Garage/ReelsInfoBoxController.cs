/*
 * Switches the info box under the reels between states in response to spin, win-line and bonus
 * messages, showing each state by activating the matching entry of stateObjects. After the win
 * lines are shown, two key symbols start a timed key animation; otherwise a nonzero win with no
 * pending super game shows Double. A win line shows its number and score, and a one-second timer
 * then moves on to Double. The static AfterBonusBoxesFlag keeps across enables the choice of
 * whether the next spin uses the after-bonus-boxes state.
 */
using System;
using System.Collections;
using UnitySlot;
using UnityEngine;

namespace Slots.Scripts.UI.Slots.Garage
{
    public class ReelsInfoBoxController : MonoBehaviour
    {
        private SlotController _sc;

        /// <summary>
        /// Static, so every instance shares it. SpinMessage clears it after reading it.
        /// </summary>
        public static bool AfterBonusBoxesFlag = false;

        [SerializeField]
        private GameObject[] stateObjects;
        public UILabel LineNumberLabel;
        public UILabel LineScoreLabel;
        
        private State prevState;

        /// <summary>
        /// Set while the object is disabled so that SetState ignores calls. InfoBoxToIdle clears it
        /// 0.1 seconds after enabling, so its first SetState(Unknown) may be ignored.
        /// </summary>
        private bool cannotChangeState;
        /// <summary>
        /// Set when a win line is shown. Animate2Locks checks it to go on to Double instead of
        /// Idle.
        /// </summary>
        private bool showTakeOrWin;

        private ExecuteOnTime timer;
        private Coroutine animate2Locks;

        private void OnEnable()
        {
            SoundManager.Instance.Stop("bonus:selectkey:ticktack");
            StartCoroutine(InfoBoxToIdle());
        }

        private void OnDisable()
        {
            SetState(State.Unknown);
            cannotChangeState = true;
        }

        private IEnumerator InfoBoxToIdle()
        {
            SetState(State.Unknown);
            yield return new WaitForSeconds(0.1f);
            cannotChangeState = false;
            if (CommonHelper.SlotMenuInfoBar != null && CommonHelper.SlotMenuInfoBar.Win != 0 && GameState.CurrentGame.CurrentSuperGames.Count == 0)
                SetState(State.Double);
            else
                SetState(AfterBonusBoxesFlag ? State.Spin : State.Idle);
        }

        // Use this for initialization
        void Start ()
        {
            SetState(State.Idle);
        }

        public void SpinMessage()
        {
            if (animate2Locks != null)
                StopCoroutine(animate2Locks);
            SoundManager.Instance.Stop("main:win:iconkey2");
            CommonHelper.SlotController.SlotReelsManager.AnimateBonusCells(false);
            // A spin started from the Double state goes back to Idle rather than to Spin.
            if (prevState == State.Double)
                SetState(State.Idle);
            else
                SetState(AfterBonusBoxesFlag ? State.SpinAfterBonusBoxes : State.Spin);
            AfterBonusBoxesFlag = false;
        }

        public void ShowWinLinesCompletedMessage()
        {
            if (GameState.CurrentGame.CurrentSuperGames.Count > 0)
                return;
            var countLockSymbols = GameState.CurrentGame.ReelSymbols.FindAll(i => i == BonusGameKeys.SYMBOL_INDEX).Count;
            
            // Two key-game symbols mark the game as not done until Animate2Locks sets IsDone
            // back to true.
            if (countLockSymbols == 2 )
                GameState.CurrentGame.IsDone = false;

            StartCoroutine(ShowWinLinesCompletedMessageCoroutine());
        }

        private IEnumerator ShowWinLinesCompletedMessageCoroutine()
        {

            if (GameState.CurrentGame.WinLines.Count > 0)
                yield return new WaitForSeconds(0.9f);

            // Counted again because the 0.9-second wait, which only happens when there are win
            // lines, comes first.
            var countLockSymbols = GameState.CurrentGame.ReelSymbols.FindAll(i => i == BonusGameKeys.SYMBOL_INDEX).Count;
            if (countLockSymbols == 2)
            {
                if (timer != null)
                    timer.Stop();
                BonusGameKeys.IncSuperKeyCounter(); 
                animate2Locks = StartCoroutine(Animate2Locks());    
            }
            else if (CommonHelper.SlotMenuInfoBar != null && CommonHelper.SlotMenuInfoBar.Win != 0 && GameState.CurrentGame.CurrentSuperGames.Count == 0)
                SetState(State.Double); 
            else
                SetState(State.Idle);
        }


        private IEnumerator Animate2Locks()
        {
            SetState(State.SelectKeyPlusOneSuperLock);
            CommonHelper.SlotController.SlotLinesManager.ResetState();
            CommonHelper.SlotController.SlotLinesManager.HideAllLines();
            yield return new WaitForSeconds(0.1f);
            SoundManager.Instance.Play("main:win:iconkey2");
            // The super-game list holds a single "selectKey" entry only while
            // AnimateBonusCells(true, null) is called. It is then cleared, which leaves no pending
            // super game.
            GameState.CurrentGame.CurrentSuperGames = new System.Collections.Generic.List<BonusGameData>();
            GameState.CurrentGame.CurrentSuperGames.Add(new BonusGameData());
            GameState.CurrentGame.CurrentSuperGames[0].Keyword = "selectKey";
            CommonHelper.SlotController.SlotReelsManager.AnimateBonusCells(true, null);
            GameState.CurrentGame.CurrentSuperGames.Clear();
            yield return new WaitForSeconds(3f);
            CommonHelper.SlotController.SlotReelsManager.AnimateBonusCells(false);
            GameState.CurrentGame.IsDone = true;
            CommonHelper.SlotController.SlotLinesManager.ShowWinningLine();
            
            if (showTakeOrWin)
                ShowTakeOrWin();
            else
                SetState(State.Idle);

        }

        public void BonusMessage()
        {
            // Reads entry 0, so the super-game list must not be empty when this message arrives.
            if (GameState.CurrentGame.CurrentSuperGames[0].Keyword == "selectBox")
            {
                SoundManager.Instance.Play("main:win:iconbox");
            }
            else if (GameState.CurrentGame.CurrentSuperGames[0].Keyword == "selectKey")
            {
                SoundManager.Instance.Play("main:win:iconlock");
                SetState(State.Spin);
            }
        }

        public void WinMessage(WMWinInfo info)
        {
            SetState(State.WinLine);

            LineNumberLabel.text = info.line.ToString();
            LineScoreLabel.text = StringUtil.FormatMoney(info.amount);

            if (timer != null)
                timer.Stop();
            // Shows Double one second after the latest win line. Each new win line stops the
            // previous timer, so only the last one fires.
            timer = gameObject.AddDelayedActionToObject(new TimeSpan(0,0,1), (s, e) =>
                      {
                          ShowTakeOrWin();
                      });
            showTakeOrWin = true;
        }


        private void ShowTakeOrWin()
        {
            // timer must be non-null here. This runs from the timer callback, or from
            // Animate2Locks after WinMessage has set showTakeOrWin.
            timer.Stop();
            timer = null;
            SetState(State.Double);
            showTakeOrWin = false;
        }

        private void SetState(State state)
        {
            if (cannotChangeState)
                return;

            for (int i = 0; i < stateObjects.Length; ++i)
            {
                // Entry i is active only when i equals the state's value, so the order of
                // stateObjects must follow State. Unknown (-1) matches no index and hides every
                // object.
                if(stateObjects[i] != null)
                    stateObjects[i].SetActive(i == (int)state);    
            }

            prevState = state;
            
        }

        enum State
        {
            Unknown = -1,
            Idle = 0,
            Spin,
            WinLine,
            Double,

            BonusLock, //пока на не используется
            SelectKeyPlusOneSuperLock,
            SpinAfterBonusBoxes,
            Count
        }

    }
}
