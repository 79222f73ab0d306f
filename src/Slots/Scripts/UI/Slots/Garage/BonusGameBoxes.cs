/*
 * Runs a pick-a-box bonus round. Each click on a closed box sends a server request, and the
 * response starts a chain of coroutines that reveals the item, shows its coefficient and adds the
 * item to one of three red columns. Column progress is kept in static arrays that Init does not
 * clear, so it carries over into later rounds until a column reaches five items and pays out.
 * winTotal tracks the full win reported by the server, and winTotalCurrent tracks the part already
 * shown on the info bar. The final roll-up moves the info bar from winTotalCurrent to winTotal and
 * then hands control back to the slot controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Garage {
    /// <summary>
    /// Waits for user input:
    /// + on initial state does nothing
    /// + responds to click by changing the state
    /// </summary>
    public class BonusGameBoxes : BonusGameBase {
        public const int SYMBOL_INDEX = 8;
        /// <summary>
        /// There are three red columns, and each one pays out and empties when it holds
        /// ACCUM_ITEM_LIMIT items.
        /// </summary>
        private const int COUNT_ACCUM_ITEMS = 3;
        private const int ACCUM_ITEM_LIMIT = 5;

        [SerializeField]
        private Animator[] closedBoxes;
        [SerializeField]
        private Animator[] openedBoxes;
        [SerializeField]
        private bool[] openedBoxesFlags;
        [SerializeField]
        private Animator[] redColumns;
        [SerializeField]
        private GameObject[] redColumnsBase;
        [SerializeField]
        private SpriteNumber[] redCoeffs;
        [SerializeField]
        private SpriteNumber[] redColumnPrizes;

        /// <summary>
        /// Counts the picks made this round; once it equals closedBoxes.Length no closed box is
        /// left and the round ends.
        /// </summary>
        private int selectBoxCounter;
        private ulong preWin;
        /// <summary>
        /// winTotal is the target after all server scores, while winTotalCurrent is the amount
        /// already shown after column payouts; both start from the info-bar win read in Init.
        /// </summary>
        private ulong winTotal;
        private ulong winTotalCurrent;

        private int selectedBox = -1;
        /// <summary>
        /// Holds the index of the box whose latest reveal was STOP, or -1 otherwise; the final
        /// roll-up skips that box's coefficient.
        /// </summary>
        private int lastCopIndex = -1;

        /// <summary>
        /// Maps the item value minus one to a column: item 1 fills column 2, item 2 fills column 1
        /// and item 3 fills column 0.
        /// </summary>
        readonly int[] accumIndexes = new[] { 2, 1, 0 };

        /// <summary>
        /// These hold per-column item counts, score sums and coefficient sums; being static, they
        /// persist across instances and are cleared only after a column pays out.
        /// </summary>
        static int[] accumulatedWins = new int[COUNT_ACCUM_ITEMS];
        static ulong[] accumulatedWinsValues = new ulong[COUNT_ACCUM_ITEMS];
        static ulong[] accumulatedWinsValuesCoeff = new ulong[COUNT_ACCUM_ITEMS];

        /// <summary>
        /// These are the animator states of an opened box; the server item value maps straight onto
        /// them, so item 0 shows STOP.
        /// </summary>
        enum Item
        {
            UNKNOWN = -1,
            STOP = 0,
            SAW = 1,
            SLEDGE_HAMMER = 2,
            WRENCH = 3,
            CLOCK = 4,
            HAMMER = 5,
            JACKSCREW = 6,
            FLASHLIGHT = 7,
            GEAR = 8

        }

		public override void Init() {
			base.Init ();
            preWin = CommonHelper.SlotMenuInfoBar.Win;
			winTotal = preWin;
            winTotalCurrent = preWin;
            ReelsInfoBoxController.AfterBonusBoxesFlag = true;

            // Every box starts closed, with no opened box and no coefficient visible.
            for (var i=0; i<openedBoxesFlags.Length; ++i) {
                openedBoxesFlags[i] = false;
            }

            for (var i=0; i<closedBoxes.Length; ++i) {
                closedBoxes[i].gameObject.SetActive(true);
            }
            for (var i=0; i<openedBoxes.Length; ++i) {
                openedBoxes[i].gameObject.SetActive(false);
            }
            for (var i=0; i<redCoeffs.Length; ++i) {
                redCoeffs[i].gameObject.SetActive(false);
            }

            selectBoxCounter = 0;
            lastCopIndex = -1;

			SetupForUserWaiting ();
		}

        /// <summary>
        /// Re-enables input for a new pick and redraws the three columns from the static counters.
        /// </summary>
        void SetupForUserWaiting() {
            // Waiting for user
            selectedBox = -1;
            SetEnableColliders(true);
            // Colliders are matched to boxes by index, so boxes that are already open stay
            // unclickable.
            for (var i=0; i<colliders.Length; ++i) {
                colliders[i].enabled = !openedBoxesFlags[i];
            }

            for (var i=0; i<COUNT_ACCUM_ITEMS; ++i)
            {
                // The column animator state equals the column's item count.
                redColumns[i].SetInteger("state", accumulatedWins[i]);

                // осветление фона, если значение в столбце больше 0
                redColumnsBase[i].SetActive(accumulatedWins[i] > 0);
            }
        }

        /// <summary>
        /// Runs after each server response. It reveals the picked box and ends the round early if
        /// the base class reports the bonus over. Otherwise it shows the coefficient, adds items 1
        /// to 3 to their column, and then either pays out a full column, waits for the next pick,
        /// or ends the round when no box is left.
        /// </summary>
        IEnumerator OpenSelectedBox() {
            closedBoxes[selectedBox].gameObject.SetActive(false);

            // state boxopened
            openedBoxes[selectedBox].gameObject.SetActive(true);
            // Server item 0 gives STOP, and any other value selects the matching item animation.
            var boxState = (int)Item.STOP + GameState.BonusGame.Item;
            openedBoxes[selectedBox].SetInteger( "state", boxState );
            if (boxState == (int)Item.STOP)
                lastCopIndex = selectedBox;
            else
                lastCopIndex = -1;

            SoundManager.Instance.Play("bonus:selectbox:open");

            // On a finishing pick the coefficient is not shown and no column is updated.
            if (BonusIsOver(false)) {
                yield return new WaitForSeconds(1.0f);
                StartCoroutine(GameOverAnimation());
                yield break;
            }

            yield return new WaitForSeconds(3.0f);


            // show red coeff
            redCoeffs[selectedBox].gameObject.SetActive(true);
            redCoeffs[selectedBox].Value = ( ulong )GameState.BonusGame.Coef;
            SoundManager.Instance.Play("bonus:selectbox:redrectplus");

            // проверка заполнения столбца
            // если не заполнен, то уходим на юзервэйт
            //
            // если заполнен,
            // анимируем обнуление столбца
            // уходим на юзер
            var itemIndex = GameState.BonusGame.Item - 1;   // Item: 1..3
            // Items outside 1 to 3, such as STOP and the higher items, touch no column; for
            // example, item 2 gives itemIndex 1 and column 1.
            if (itemIndex >= 0 && itemIndex <= 2)
            {
                var accumIndex = accumIndexes[itemIndex];

                ++accumulatedWins[accumIndex];
                accumulatedWinsValues[accumIndex] += (ulong)GameState.BonusGame.Score;
                accumulatedWinsValuesCoeff[accumIndex] += (ulong)GameState.BonusGame.Coef;

                redColumnPrizes[accumIndex].Value = accumulatedWinsValuesCoeff[accumIndex];
                redColumns[accumIndex].SetInteger("state", accumulatedWins[accumIndex]);

                // The fifth item fills the column. For example, Score 500, Coef 20 and BetSum 10
                // give curScore = 500 - 20*10 = 300, which is added to winTotalCurrent.
                if (accumulatedWins[accumIndex] == ACCUM_ITEM_LIMIT )
                {
                    accumulatedWinsValues[accumIndex] = (ulong)GameState.BonusGame.Score;
                    LogUtil.D("Total bet - " + CommonHelper.SlotMenuInfoBar.BetSum);

                    var curScore = (ulong)(GameState.BonusGame.Score - GameState.BonusGame.Coef*CommonHelper.SlotMenuInfoBar.BetSum);
                    winTotalCurrent += curScore;

                    StartCoroutine(ClearRedColumn(accumIndex));
                    // ClearRedColumn takes over from here and later resumes waiting or ends the
                    // round, so this coroutine stops.
                    yield break;
                }
            }

            // OnPressed incremented selectBoxCounter before the request, so after the last box is
            // picked it equals closedBoxes.Length.
            if (selectBoxCounter < closedBoxes.Length) {
                SetupForUserWaiting();
            }
            else {
                StartCoroutine(GameOverAnimation());
            }
        }

        /// <summary>
        /// Pays out a full column. Over 21 steps of 0.1 s the column prize counts down to 0 while
        /// the info-bar win rises from its pre-payout value to winTotalCurrent, and afterwards the
        /// column's static counters are cleared.
        /// </summary>
        IEnumerator ClearRedColumn(int column)
        {
            SoundManager.Instance.Play("bonus:selectbox:redrectmax");
            yield return new WaitForSeconds(1.0f);

            // Subtracts the amount just added in OpenSelectedBox to recover the starting win,
            // which requires GameState.BonusGame to still hold the same step.
            ulong winFirstValue = winTotalCurrent-(ulong)(GameState.BonusGame.Score - GameState.BonusGame.Coef * CommonHelper.SlotMenuInfoBar.BetSum);
            ulong winLastValue = winTotalCurrent;

            ulong firstValue = redColumnPrizes[column].Value;
            ulong valToZero = 21;
            while (valToZero > 0)
            {
                --valToZero;
                // The scaling uses integers: with firstValue 10 the first step shows 10*20/21 = 9
                // and the last shows 0, and the win reaches winLastValue exactly when valToZero
                // hits 0.
                redColumnPrizes[column].Value = firstValue*valToZero/21;
                CommonHelper.SlotMenuInfoBar.Win = winFirstValue + (winLastValue-winFirstValue)*(21-valToZero)/21;
                yield return new WaitForSeconds(0.1f);

                SoundManager.Instance.Play("bonus:movenums");
            }

            // последний шаг
            CommonHelper.SlotMenuInfoBar.Win = winLastValue;
            yield return new WaitForSeconds(1.0f);

            // The counters are cleared only after the animation, so SetupForUserWaiting redraws
            // the column empty.
            accumulatedWins[column] = 0;
            accumulatedWinsValues[column] = 0;
            accumulatedWinsValuesCoeff[column] = 0;

            if (selectBoxCounter < closedBoxes.Length)
            {
                SetupForUserWaiting();
            }
            else
            {
                StartCoroutine(GameOverAnimation());
            }
        }

        /// <summary>
        /// The final roll-up counts each opened, non-STOP coefficient down to zero in steps of 0.1
        /// s. Meanwhile the win moves from winTotalCurrent toward winTotal by counter over
        /// iterations, and at the end it is set to winTotal and the bonus ends.
        /// </summary>
        IEnumerator GameOverAnimation() {
            yield return new WaitForSeconds(0.2f);
            SoundManager.Instance.Play("bonus:selectbox:lose");

            // анимация перекатывания очков

            var fromWinValue = winTotalCurrent;    
            var toWinValue = winTotal;

            ulong iterations = 0;
            // The denominator sums every box's value, but the loop counts only opened non-STOP
            // boxes, which is why the last step assigns winTotal directly.
            for (var i=0; i<redCoeffs.Length; ++i) iterations += redCoeffs[i].Value;

            var counter = 0;
            for (var i=0; i<redCoeffs.Length; ++i) {
                // skip non opened boxes
                if (!openedBoxesFlags[i]) continue;
                // skip the stop box
                if (lastCopIndex == i) continue;
                
                var valToZero = redCoeffs[i].Value;
                while ( valToZero > 0 ) {
                    --valToZero;
                    ++counter;
                    redCoeffs[i].Value = valToZero;
                    CommonHelper.SlotMenuInfoBar.Win = fromWinValue + (ulong)((long)(toWinValue - fromWinValue)*counter)/iterations;
                    yield return new WaitForSeconds( 0.1f );

                    SoundManager.Instance.Play( "bonus:movenums" );
                }
            }

            // последний шаг, иначе может отличаться win от winTotal
            CommonHelper.SlotMenuInfoBar.Win = winTotal;

            yield return new WaitForSeconds( 1.0f );

            CommonHelper.SlotController.BonusGameEnded();
        }

        /// <summary>
        /// Adds this step's server score to the final target before the reveal starts;
        /// winTotalCurrent is left unchanged here.
        /// </summary>
        void OnServerRequestResponse( BonusGameState bonusGameState ) {
            winTotal += (ulong)bonusGameState.Score;
            LogUtil.D("Prewin: " + preWin + ", CurScore: " + bonusGameState.Score + ", TotalWinCurrent: " + winTotalCurrent + ", WinTotal: " + winTotal);
            StartCoroutine( OpenSelectedBox() );
        }

        /// <summary>
        /// Requests the next bonus step, and ends the bonus game at once if the request fails.
        /// </summary>
        void SendRequestToServer() {
            RequestGameStep(
                ServerHelper.SafeBonusGameRequest,
                OnServerRequestResponse,
                () => {
                    CommonHelper.SlotController.BonusGameEnded();
                }
            );
        }

        /// <summary>
        /// Disables every collider to block further picks, then marks the box as opened and counts
        /// it before the response arrives.
        /// </summary>
        void OnPressed( int i ) {
            SetEnableColliders( false );
            selectedBox = i;
            openedBoxesFlags[i] = true;
            ++selectBoxCounter;
            SendRequestToServer();
        }

        /// <summary>
        /// These are one-based handlers for the five boxes, and each one forwards its zero-based
        /// index.
        /// </summary>
        void OnPressed1() {
            OnPressed( 0 );
        }

        void OnPressed2() {
            OnPressed( 1 );
        }

        void OnPressed3() {
            OnPressed( 2 );
        }

        void OnPressed4() {
            OnPressed( 3 );
        }

        void OnPressed5() {
            OnPressed( 4 );
        }
    }
}
