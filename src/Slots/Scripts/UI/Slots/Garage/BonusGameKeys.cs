/*
 * Runs a five-lock key bonus. For each lock the player picks one of two boxes, or the super key,
 * and each pick sends a server request whose response drives OpenSelectedBox to open the next lock
 * and show its coefficient. After the fifth lock, OpenGates rolls the win up in two phases and
 * reveals a car; if the base class reports the bonus over earlier, GameOverAnimation rolls up only
 * the opened coefficients. currentLock is the shared progress index that places the invite block,
 * shows coefficients and picks the next step. A static double-key counter survives between rounds
 * and unlocks the super key.
 */
using System;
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
    public class BonusGameKeys : BonusGameBase {
        public const int SYMBOL_INDEX = 9;
        public const int LOCKS_COUNT = 5;

        /// <summary>
        /// The super key is offered once DoubleKeysCounter reaches this value.
        /// </summary>
        public const int DOUBLE_KEYS_FOR_SUPER_KEY = 9;

        [SerializeField]
        private Animator[] boxes;
        [SerializeField]
        private Animator[] locks;
        [SerializeField]
        private SpriteNumber[] coeffNumbers;
        [SerializeField]
        private GameObject[] inviteObjects;
        [SerializeField]
        private Transform inviteBlock;
        [SerializeField]
        private Transform[] inviteBlockPositions;
        [SerializeField]
        private GameObject[] pressButtonsTitles;
        [SerializeField]
        private Animator gates;
        [SerializeField]
        private GameObject[] cars;
        [SerializeField]
        private UILabel prizeWinValue;

        [SerializeField]
        private GameObject superKey;

        /// <summary>
        /// Being static, the counter keeps counting across bonus rounds; it is reset only when the
        /// super key is used.
        /// </summary>
        public static int DoubleKeysCounter = 0;

        /// <summary>
        /// Caps the counter at DOUBLE_KEYS_FOR_SUPER_KEY + 1: at 10, another call gives 11, which
        /// is clamped back to 10.
        /// </summary>
        public static void IncSuperKeyCounter() {            
            ++DoubleKeysCounter;            
            if (DoubleKeysCounter > DOUBLE_KEYS_FOR_SUPER_KEY) DoubleKeysCounter = DOUBLE_KEYS_FOR_SUPER_KEY+1;
        }

        int selectedBox = -1;
        ulong preWin;
        ulong winTotal;
        ulong coeffTotal;
        /// <summary>
        /// These hold only the latest server step, and each response overwrites them, so OpenGates
        /// sees the fifth step's values.
        /// </summary>
        ulong winForCarCoeff;
        ulong winForCarScore;
        /// <summary>
        /// Counts the locks opened so far, from 0 to LOCKS_COUNT.
        /// </summary>
        int currentLock;
        /// <summary>
        /// Set on every request; when true, OpenSelectedBox works without a box index.
        /// </summary>
        bool useSuperKey;

        public override void Init() {
			base.Init ();
            preWin = CommonHelper.SlotMenuInfoBar.Win;
			winTotal = preWin;
            gates.SetInteger("state", 0);
            gates.GetComponent<Renderer>().enabled = true;
            prizeWinValue.gameObject.SetActive(false);

            // The super key is offered only once enough double keys have been collected.
            superKey.SetActive(DoubleKeysCounter >= DOUBLE_KEYS_FOR_SUPER_KEY);

            currentLock = 0;            
			SetupForUserWaiting ();
		}

        /// <summary>
        /// Handles each server response. It plays the chosen box's result, or hides both boxes for
        /// the super key, and stops the ticking sound. Then it either ends early, opens the next
        /// lock and shows its coefficient, or moves on to OpenGates after the fifth lock.
        /// </summary>
        IEnumerator OpenSelectedBox()
        {
            if (!useSuperKey)
            {
                // The box goes to state 0 for a zero score and state 1 otherwise.
                int boxAniIndex = GameState.BonusGame.Score == 0 ? 0 : 1;
                boxes[selectedBox].SetInteger("state", boxAniIndex);
                SoundManager.Instance.Play("bonus:selectkey:boxopen");
            }
            else
            {
                // On a super-key pick selectedBox is -1, so the boxes are hidden by fixed index
                // instead.
                boxes[0].gameObject.SetActive(false);
                boxes[1].gameObject.SetActive(false);
            }
            SoundManager.Instance.Stop("bonus:selectkey:ticktack");
            SetVisibleInviteObjects(false);

            // An early end leaves currentLock unadvanced, so the roll-up covers only the locks
            // opened before.
            if (BonusIsOver(false)) {
                yield return new WaitForSeconds(2.0f);
                StartCoroutine(GameOverAnimation());
                yield break;
            }

            yield return new WaitForSeconds(1.5f);


            locks[currentLock].SetInteger("state", 1);
            SoundManager.Instance.Play("bonus:selectkey:openlock");


            coeffNumbers[currentLock].Value = ( ulong )GameState.BonusGame.Coef;

            // Advanced before the check below, so opening the lock at index 4 makes currentLock 5
            // and leads to OpenGates.
            ++currentLock;

            yield return new WaitForSeconds(3.0f);

            if (currentLock < LOCKS_COUNT) {
                SoundManager.Instance.Play("bonus:selectkey:showwin");
                SetupForUserWaiting();
            }
            else {
                StartCoroutine(OpenGates());
            }
        }

        /// <summary>
        /// The early end counts down each opened lock's coefficient in steps of 0.1 s while the win
        /// moves from preWin toward winTotal by counter over countIterations; then it sets winTotal
        /// and ends the bonus.
        /// </summary>
        IEnumerator GameOverAnimation() {
            // анимация перекатывания очков
            var startWinValue = preWin;
            var endWinValue = winTotal;

            ulong countIterations = 0;
            
            for (var i = 0; i < currentLock; ++i) {
                countIterations += coeffNumbers[i].Value;
            }

            ulong counter = 0;
            for (var i = 0; i < currentLock; ++i) {
                var valToZero = coeffNumbers[i].Value;
                while (valToZero > 0) {
                    --valToZero;
                    ++counter;
                    coeffNumbers[i].Value = valToZero;
                    // For example, coefficients 2 and 3 with preWin 100 and winTotal 150 show 100
                    // + 50*3/5 = 130 after three steps.
                    CommonHelper.SlotMenuInfoBar.Win = startWinValue + (endWinValue - startWinValue) * counter / countIterations;
                    yield return new WaitForSeconds(0.1f);

                    SoundManager.Instance.Play("bonus:movenums");
                }
            }

            // последний шаг, иначе может отличаться win от winTotal
            CommonHelper.SlotMenuInfoBar.Win = endWinValue;

            yield return new WaitForSeconds(1.0f);

            CommonHelper.SlotController.BonusGameEnded();
        }

        /// <summary>
        /// The final payout after five locks first rolls the opened coefficients into the win, then
        /// reveals a random car with a bet multiplier and rolls in the rest over 110 steps.
        /// </summary>
        IEnumerator OpenGates() {
            var totalBet = (ulong)(CommonHelper.SlotMenuInfoBar.Lines * CommonHelper.SlotMenuInfoBar.Bet);

            coeffNumbers[coeffNumbers.Length - 1].gameObject.SetActive(true);

            // анимация перекатывания очков
            var startWinValue = preWin;
            // The first phase ends at every win except the last step's score, counting that step
            // only as its coefficient times the bet; for example, winTotal 1000, Score 500, Coef
            // 20 and totalBet 10 give 1000 - 500 + 200 = 700.
            var endWinValue = winTotal - winForCarScore + totalBet * winForCarCoeff;

            ulong countIterations = 0;
            ulong valToZero = 0;

            for (var i = 0; i < currentLock; ++i) {
                countIterations += coeffNumbers[i].Value;
            }

            ulong counter = 0;
            for (var i = 0; i < currentLock; ++i) {
                valToZero = coeffNumbers[i].Value;
                while (valToZero > 0) {
                    --valToZero;
                    ++counter;
                    coeffNumbers[i].Value = valToZero;
                    CommonHelper.SlotMenuInfoBar.Win = startWinValue + (endWinValue - startWinValue) * counter / countIterations;
                    yield return new WaitForSeconds(0.1f);

                    SoundManager.Instance.Play("bonus:movenums");
                }
            }

            foreach (var sn in coeffNumbers) {
                sn.gameObject.SetActive(false);
            }

            inviteBlock.gameObject.SetActive(false);

            // The integer Range excludes its upper bound, so car is 0 or 1, and the other car is
            // hidden.
            var car = UnityEngine.Random.Range(0, 2);
            cars[car].SetActive(true);
            cars[(1 - car)].SetActive(false);

            LogUtil.D("Total bet - " + totalBet);
            // Expresses the rest of the last score in bets: with the numbers above, (500 - 200) /
            // 10 = 30.
            var coefForCar = (winForCarScore - totalBet * winForCarCoeff) / totalBet;
            prizeWinValue.text = coefForCar.ToString();

            gates.SetInteger("state", 1);
            SoundManager.Instance.Play("bonus:selectkey:win");

            yield return new WaitForSeconds(1.0f);            

            prizeWinValue.gameObject.SetActive(true);
            yield return new WaitForSeconds(4.0f);

            SoundManager.Instance.Play("bonus:selectkey:windone");
            // The second phase runs from the first phase's end to winTotal, which is 700 to 1000
            // in the example.
            startWinValue = endWinValue;
            endWinValue = winTotal;

            var firstValue = winForCarScore;
            var firstValueCoeff = coefForCar;
            // Runs 110 steps of 0.1 s, and the label counts down with integer scaling, showing
            // 30*109/110 = 29 on the first step.
            valToZero = 110;
            while (valToZero > 0)
            {
                --valToZero;
                prizeWinValue.text = (firstValueCoeff * valToZero / 110).ToString();
                CommonHelper.SlotMenuInfoBar.Win = startWinValue + (endWinValue - startWinValue) * (110 - valToZero) / 110;
                yield return new WaitForSeconds(0.1f);

                SoundManager.Instance.Play("bonus:movenums");
            }

            // последний шаг
            CommonHelper.SlotMenuInfoBar.Win = winTotal;
            yield return new WaitForSeconds(1.0f);

            CommonHelper.SlotController.BonusGameEnded();
        }

        /// <summary>
        /// Prepares the next pick: it resets both boxes to state -1, enables input, moves the
        /// invite block to the current lock and shows coefficients only for locks already opened.
        /// </summary>
        void SetupForUserWaiting() {

            // Waiting for user
            selectedBox = -1;
            inviteBlock.gameObject.SetActive(true);
            boxes[0].gameObject.SetActive(true);
            boxes[1].gameObject.SetActive(true);
            boxes[0].SetInteger("state", -1);
            boxes[1].SetInteger("state", -1);
            SetEnableColliders(true);

            SetVisibleInviteObjects(true);

            // This needs an inviteBlockPositions entry for every lock index up to LOCKS_COUNT - 1.
            inviteBlock.position = inviteBlockPositions[currentLock].position;
            // Title 0 is shown for the first pick and title 1 for the later picks.
            pressButtonsTitles[0].SetActive(currentLock == 0);
            pressButtonsTitles[1].SetActive(currentLock > 0);

            for (var i = 0; i < coeffNumbers.Length; i++) {
                coeffNumbers[i].gameObject.SetActive(currentLock > i);
            }

            SoundManager.Instance.Play("bonus:selectkey:ticktack");
        }

		/// <summary>
		/// Stores the step's score and coefficient for OpenGates, and adds the score to the final
		/// target before the reveal.
		/// </summary>
		void OnServerRequestResponse( BonusGameState bonusGameState ) {
			winForCarScore = (ulong)bonusGameState.Score;
			winForCarCoeff = (ulong)bonusGameState.Coef;
			winTotal += (ulong)bonusGameState.Score;
            coeffTotal += (ulong)bonusGameState.Coef;
            LogUtil.D("Prewin: " + preWin + ", CurScore: " + bonusGameState.Score + ", WinForCar: " + winForCarScore+", WinTotal: "+winTotal);
            LogUtil.D("BonusGameState.Score = " + bonusGameState.Score + ", BonusGameState.Coef = " + bonusGameState.Coef + ", BonusGameState.Lives = " + bonusGameState.Lives);
			StartCoroutine( OpenSelectedBox() );
		}

        /// <summary>
        /// Writes the super-key choice into the shared GameState before the request, and spends the
        /// collected double keys when the super key is used; a failed request ends the bonus.
        /// </summary>
        void SendRequestToServer(bool pressedSuperKey = false) {
            GameState.BonusGame.UseGarageSuperKey = pressedSuperKey;
            useSuperKey = pressedSuperKey;
            if (pressedSuperKey)
            {
                DoubleKeysCounter = 0;
            }
            LogUtil.D("GameState.BonusGame.UseGarageSuperKey = " + GameState.BonusGame.UseGarageSuperKey);

			RequestGameStep(
				ServerHelper.DoorBonusGameRequest,
				OnServerRequestResponse,
				() => {
					CommonHelper.SlotController.BonusGameEnded();
				}
			);
		}

        /// <summary>
        /// Hides the super key after use, and selectedBox stays -1.
        /// </summary>
        void OnPressedSuperKey() {
            SetEnableColliders(false);
            
            SendRequestToServer(true);
            superKey.SetActive(false);
        }

        void OnPressedBox(int box) {
            SetEnableColliders(false);
            
            selectedBox = box;

            SendRequestToServer();
        }

        void OnPressedLeftBox() {
            OnPressedBox(0);
        }

        void OnPressedRightBox() {
            OnPressedBox(1);
        }

        void SetVisibleInviteObjects(bool enable) {
            for (int i = 0; i < inviteObjects.Length; i++) {
                inviteObjects[i].SetActive(enable);
            }
        }
    }
}
