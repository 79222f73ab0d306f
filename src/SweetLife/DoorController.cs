/*
 * Runs a two-door bonus pick: the bear idles and arrows blink until the player touches a side, and
 * that single choice sends one server request. The reply schedules a timed sequence of sounds, a
 * win count-up or a loss animation, then EndGame, which swaps the door scene for the safe scene
 * and notifies the slot controller. During a win, the chosen side's label mirrors
 * BonusWinAnimation's shrinking Coef.
 */
using System;
using UnityEngine;
using System.Collections;
using SizzlingHotDeluxe;
using UnitySlot;

namespace SweetLife {
    public class DoorController : MonoBehaviour {
        /// <summary>
        /// Local positions for the warp object: it sits at down height on the chosen side and rises
        /// to upWarpPos after a loss.
        /// </summary>
        private const float leftWarpPos = -1.1f;
        private const float rightWarpPos = 1.1f;
        private const float downWarpPos = -1.45f;
        private const float upWarpPos = -0.2f;

        [SerializeField]
        private GameObject doorRoot;
        [SerializeField]
        private GameObject safeRoot;
        [SerializeField]
        private Animator bear;
        [SerializeField]
        private Transform warpRoot;
        [SerializeField]
        private Animator warp;
        [SerializeField]
        private GameObject arrows;

        //сумма выигрыша
        [SerializeField]
        private UILabel rightScore;
        [SerializeField]
        private UILabel leftScore;

        //флаг определения выигрыша игрока
        private bool win;
        //флаг направления на выигрышного медведя
        private bool left;
        //флаг запроса отправленого на сервер
        private bool choiceIsMade;

        [SerializeField]
        private BonusWinAnimation winScore;
        private ulong initScore;

        /// <summary>
        /// Animator state names that ProcessIdle picks at random every seven seconds, starting
        /// three seconds after enable.
        /// </summary>
        private string[] bearIdleStates = {"Breathing", "CloseEyes", "Tongue", "Scratch", "ToLeft", "ToRight"};

        private void OnEnable() {
            InvokeRepeating("ProcessIdle", 3, 7);
            bear.SetBool("Win", false);
            bear.SetBool("Lose", false);
            WarpToRight();
            win = false;
            // Win value at entry, restored before the count-up so the bonus is added on top of it.
            initScore = CommonHelper.SlotMenuInfoBar.Win;
            choiceIsMade = false;
            rightScore.text = string.Empty;
            leftScore.text = string.Empty;
            InvokeRepeating("SwitchArrowsState", 1f, 1f);
        }

        private void OnDisable() {
            CancelInvoke();
        }

        /// <summary>
        /// While a win shows, the chosen side's label copies winScore.Coef each frame and so counts
        /// down as the animation drains Score.
        /// </summary>
        private void Update() {
            if (win) {
                if (left) {
                    leftScore.text = ((ulong)winScore.Coef).ToString();
                } else {
                    rightScore.text = ((ulong)winScore.Coef).ToString();
                }
            }
        }

        private void SwitchArrowsState() {
            arrows.SetActive(!arrows.activeSelf);
        }

        private void WarpToRight() {
            // Negative x scale mirrors the warp horizontally for the right side; WarpToLeft
            // restores the normal scale.
            warpRoot.localScale = new Vector3(-1, 1, 1);
            warpRoot.localPosition = new Vector3(rightWarpPos, downWarpPos, 0);
        }

        private void WarpToLeft() {
            warpRoot.localScale = Vector3.one;
            warpRoot.localPosition = new Vector3(leftWarpPos, downWarpPos, 0);
        }

        private void StartWaprMoveUp() {
            StartCoroutine(WarpMoveUp());
        }

        /// <summary>
        /// Rises 1.25 units per second; from downWarpPos -1.45 to upWarpPos -0.2 is 1.25 units,
        /// about one second.
        /// </summary>
        private IEnumerator WarpMoveUp() {
            while (warpRoot.localPosition.y < upWarpPos) {
                Vector3 pos = warpRoot.localPosition;
                pos.y += 1.25f * Time.deltaTime;
                warpRoot.localPosition = pos;
                yield return new WaitForEndOfFrame();
            }
        }

        private void ProcessIdle() {
            int idleIndex = UnityEngine.Random.Range(0, bearIdleStates.Length);
            bear.Play(bearIdleStates[idleIndex]);
        }

        /// <summary>
        /// choiceIsMade lets only the first touch count until the next enable. Only the left choice
        /// moves the warp, since OnEnable already places it on the right.
        /// </summary>
        public void LeftTouch() {
            if (choiceIsMade) {
                return;
            }
            choiceIsMade = true;
            left = true;
            WarpToLeft();
            Request();
        }

        public void RightTouch() {
            if (choiceIsMade) {
                return;
            }
            choiceIsMade = true;
            left = false;
            Request();
        }

        private void EndGame() {
            safeRoot.SetActive(true);
            doorRoot.SetActive(false);
            CommonHelper.SlotController.BonusGameEnded();
        }

        private void Win() {
            bear.SetBool("Win", true);
        }

        private void SetScore() {
            win = true;
            // Both values must be set here, before PlayScoreAnimaiton runs one second later,
            // because BonusWinAnimation reads them when it starts.
            winScore.Score = GameState.BonusGame.Score;
            winScore.Coef = GameState.BonusGame.Coef;
            Invoke("PlayScoreAnimaiton", 1f);
        }

        private void PlayScoreAnimaiton() {
            // DontRequireReceiver keeps the broadcast from raising an error when no child handles
            // the message.
            BroadcastMessage("PlayWinAnimationMessage", SendMessageOptions.DontRequireReceiver);
        }

        private void Lose() {
            Invoke("StartWaprMoveUp", rightWarpPos);
            bear.SetBool("Lose", true);
        }

        /// <summary>
        /// The action passed to DoorBonusGameRequest reads GameState.BonusGame.Score: non-zero
        /// picks the win branch. Its timings count from when the action runs: open sound at 1.2 s,
        /// result sound at 2 s, score at 3 s and EndGame at 5 s.
        /// </summary>
        private void Request() {
            arrows.SetActive(false);
            CancelInvoke("SwitchArrowsState");

            Action action = () => {
                CancelInvoke("ProcessIdle");
                Invoke("PlayOpenSound", 1.2f);

                bear.Play(left ? "ToLeft" : "ToRight");

                if (GameState.BonusGame.Score != 0) {
                    Win();
                    // Restores the entry value so the count-up starts from the pre-bonus win.
                    CommonHelper.SlotMenuInfoBar.Win = initScore;
                    Invoke("PlayWinSound", 2f);
                    Invoke("SetScore", 3f);
                    Invoke("EndGame", 5f);
                } else {
                    Lose();
                    Invoke("PlayLoseSound", 2f);
                    Invoke("EndGame", 5f);
                }
            };

            ServerHelper.DoorBonusGameRequest(action, () => {
                // The second callback cancels every pending Invoke, including idle and arrow
                // blinking, and ends the game at once.
                CancelInvoke();
                EndGame();
            });
        }

        private void PlayOpenSound() {
            SoundManager.Instance.Play("bonus:open");
        }

        private void PlayWinSound() {
            SoundManager.Instance.Play("bonus:door:win");
        }

        private void PlayLoseSound() {
            SoundManager.Instance.Play("bonus:buzz");
        }
    }
}
