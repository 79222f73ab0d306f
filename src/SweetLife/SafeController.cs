/*
 * Runs the safe bonus game, in which the bear picks beehives. OnTouch accepts one new hive at a
 * time and hides the peeping bear. After 0.2 s it moves the crawling bear to that hive and sends
 * SafeBonusGameRequest. The callback reads GameState.BonusGame and plays a win or loss on the
 * latest hive. Then it offers the next choice, moves to the door stage, or ends the game once
 * lives reach zero. blockedUI locks input from a touch until PrepareNextChoice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SweetLife;
using UnitySlot;

namespace SweetLife
{
    public class SafeController : MonoBehaviour
    {
        [SerializeField]
        private Animator bearPeeps;
        private GameObject bearPeepsGameObject;
        [SerializeField]
        private Animator bearCrawls;
        private Transform bearCrawlsTransform;
        private GameObject bearCrawlsGameObject;
        [SerializeField]
        private GameObject DoorRoot;
        [SerializeField]
        private GameObject SafeRoot;

        [SerializeField]
        private SpriteRenderer shadow;
        [SerializeField]
        private Sprite[] shadowSprites;

        /// <summary>
        /// Hives picked in this game, in order; the last one is the current target. It is replaced
        /// with an empty list on each enable.
        /// </summary>
        private List<SafeBeehive> beehives;
        private bool blockedUI;

        /// <summary>
        /// The info bar's win when the game was enabled; it is written back after every result.
        /// </summary>
        private ulong startScore;

        private string[] bearIdleStates = 
        {
            "CloseEye",
            "CloseEyes",
            "Indicate",
            "Scratch"
        };

        #region Unity messages

        private void Awake()
        {
            this.bearCrawlsTransform = this.bearCrawls.transform;
            this.bearCrawlsGameObject = this.bearCrawls.gameObject;
            this.bearPeepsGameObject = this.bearPeeps.gameObject;
        }

        private void OnEnable()
        {
            if (CommonHelper.SlotMenuInfoBar != null)
            {
                // If the info bar is missing, startScore keeps its previous value.
                this.startScore = CommonHelper.SlotMenuInfoBar.Win;
            }

            // Resets the previous game's hives before the list is replaced, so their labels start
            // from zero.
            if(this.beehives != null)
            {
                foreach(var bh in this.beehives)
                {
                    bh.ResetScore();
                }
            }

            this.beehives = new List<SafeBeehive>();
            PrepareNextChoice();
        }

        #endregion

        private void ProcessIdle()
        {
            int rand = UnityEngine.Random.Range(0, bearIdleStates.Length);
            this.bearPeeps.Play(bearIdleStates[rand]);
        }

        /// <summary>
        /// Message for beehives.
        /// </summary>
        public void OnTouch(SafeBeehive beehive)
        {
            // Ignores touches while a pick is in progress and touches on hives already picked in
            // this game.
            if(this.blockedUI || this.beehives.Contains(beehive))
            {
                return;
            }

            CancelInvoke("ProcessIdle");
            this.beehives.Add(beehive);
            this.blockedUI = true;
            this.bearPeeps.Play("Hiding");

            // MoveBearAndRequest runs 0.2 s later, after Hiding has started.
            Invoke("MoveBearAndRequest", 0.2f);
        }

        private void PrepareNextChoice()
        {
            this.bearPeepsGameObject.SetActive(true);
            this.bearCrawlsGameObject.SetActive(false);
            this.shadow.sprite = null;

            this.blockedUI = false;
            // Idle animations start at once and repeat every 2 s until the next accepted touch
            // cancels them.
            InvokeRepeating("ProcessIdle", 0.0f, 2.0f);
        }

        private void MoveBearAndRequest()
        {
            this.bearCrawlsGameObject.SetActive(true);
            this.bearPeepsGameObject.SetActive(false);
            SetBearInPositions(this.beehives[this.beehives.Count - 1]);
            Request();
        }

        public void SetBearInPositions(SafeBeehive beehive)
        {
            // The hive's index selects the shadow sprite, so shadowSprites needs an entry for
            // every index the hives use.
            this.shadow.sprite = this.shadowSprites[beehive.GetIndex()];
            var pos = this.bearCrawlsTransform.localPosition;
            pos.x = beehive.Position.x;
            this.bearCrawlsTransform.localPosition = pos;
        }

        private void PlayBeehiveWinAnimation()
        {
            this.beehives[this.beehives.Count - 1].PlayWin(
                UnitySlot.GameState.BonusGame.Score,
                UnitySlot.GameState.BonusGame.Coef);
        }
        private void PlayBeehiveLoseAnimation()
        {
            this.beehives[this.beehives.Count - 1].PlayLose();
        }

        private void LoadDoor()
        {
            this.DoorRoot.SetActive(true);
            this.SafeRoot.SetActive(false);
        }

        private void EndGame()
        {
            CommonHelper.SlotController.BonusGameEnded();
        }

        private void Request()
        {
            Action callback = (() =>
            {
                Invoke("PlayHitSound", 0.2f);

                // A non-zero score counts as a win for this pick.
                if(UnitySlot.GameState.BonusGame.Score != 0)
                {
                    // Win times: hit at 0.2 s, hive win at 0.5 s, sound at 1.5 s and next choice
                    // at 2.3 s.
                    Invoke("PrepareNextChoice", 2.3f);
                    this.bearCrawls.Play("Win");
                    Invoke("PlayBeehiveWinAnimation", 0.5f);

                    Invoke("PlayWinSound", 1.5f);

                    // Door stage: score animation at 2 s and door at 8 s, with no next pick
                    // before it.
                    if(UnitySlot.GameState.BonusGame.StartDoorGame)
                    {
                        CancelInvoke("PrepareNextChoice");
                        CancelInvoke("ProcessIdle");
                        Invoke("StartScoreAnimation", 2.0f);
                        Invoke("LoadDoor", 8f);
                    }
                }
                else
                {
                    this.bearCrawls.Play("Lose");
                    Invoke("PlayLoseSound", 0.5f);
                    Invoke("PlayBeehiveLoseAnimation", 0.5f);

                    // With no lives left, the score animation plays at 2 s and the game ends at 7
                    // s. Otherwise the next choice comes at 2.3 s.
                    if (UnitySlot.GameState.BonusGame.Lives == 0)
                    {
                        CancelInvoke("ProcessIdle");
                        Invoke("StartScoreAnimation", 2.0f);
                        Invoke("EndGame", 7f);
                    }
                    else
                    {
                        Invoke("PrepareNextChoice", 2.3f);
                    }
                }

                // Restores the info bar's win to its value from the start of the game after every
                // result.
                CommonHelper.SlotMenuInfoBar.Win = this.startScore;
            });

            // On request failure every pending Invoke is cancelled and the game ends at once.
            UnitySlot.ServerHelper.SafeBonusGameRequest(callback, () =>
                {
                    CancelInvoke();
                    EndGame();
                });
        }

        private void StartScoreAnimation()
        {
            // Sent to this object and all its children; a receiver is optional.
            BroadcastMessage("PlayWinAnimationMessage", SendMessageOptions.DontRequireReceiver);
        }

        private void PlayHitSound()
        {
            UnitySlot.SoundManager.Instance.Play("bonus:hit");
        }

        private void PlayWinSound()
        {
            UnitySlot.SoundManager.Instance.Play("bonus:win");
        }

        private void PlayLoseSound()
        {
            UnitySlot.SoundManager.Instance.Play("bonus:buzz");
        }
    }
}
