/*
 * Runs the rope-pulling bonus round and the table-choice round that can follow it, driving the
 * monkey animator and the falling-object animator. PullRope and TapOnTable each pass a callback to
 * a server request helper; the callback reads GameState.BonusGame.Score to choose a win or a loss
 * path, then schedules sounds and EndGame with Invoke delays. The ropesBlocked flag and the table
 * field allow one pull or one tap at a time. UnblockRopes clears the flag and checks
 * GameState.BonusGame.StartDoorGame to move on to the table round. EndGame resets the scene and,
 * after the frame ends, tells the slot controller the bonus is over.
 */
using System.Collections;
using System.Collections.Generic;
using UnitySlot;
using UnityEngine;

namespace Monkey
{
    public class BonusController : MonoBehaviour
    {
        private Vector3 monkeyBasePosition = Vector3.zero;
        /// <summary>
        /// Ropes pulled in this round. PullRope ignores a rope already in the list, and the list's
        /// Count lengthens the end delay in Blow.
        /// </summary>
        private List<Rope> ropes = new List<Rope>();
        private const float idleSwitchPeriod = 7;
        /// <summary>
        /// Starts at zero, so the first idle Update fires an idle animation at once. After that,
        /// one fires every idleSwitchPeriod seconds.
        /// </summary>
        private float idleSwitchTimer;

        private Transform monkey;
        private Animator monkeyAnimator;

        [SerializeField] BonusWinAnimation[] ropeScores;
        [SerializeField] GameObject ropesRoot;

        [SerializeField]
        private Transform stuff;
        private Animator stuffAnimator;

        private Table table;
        [SerializeField] GameObject SecondGame;
        [SerializeField] GameObject FindPrize;
        private SlotMenuInfoBar bar;
        private bool ropesBlocked = false;

        private SlotController slotControllerField;

        /// <summary>
        /// Copied from MainAnimator on enable. While it is true, an empty pull does not end the
        /// round; EndBlowWithHelmet clears it.
        /// </summary>
        private bool helmet;

        void PlayEatSound() { UnitySlot.SoundManager.Instance.Play("bonus:eat"); }
        void PlayHitSound() { UnitySlot.SoundManager.Instance.Play("bonus:hit"); }
        void PlayRaiseScoreSound() { UnitySlot.SoundManager.Instance.Play("bonus:raise_score"); }

        void PlayDoorMusic() { UnitySlot.SoundManager.Instance.Play("bonus:door:music"); }
        void StopDoorMusic() { UnitySlot.SoundManager.Instance.Stop("bonus:door:music"); }
        void PlayDoorOpenSound() { UnitySlot.SoundManager.Instance.Play("bonus:door:open"); }
        void PlayDoorLoseSound() { UnitySlot.SoundManager.Instance.Play("bonus:door:lose"); }
        void PlayDoorWinSound() { UnitySlot.SoundManager.Instance.Play("bonus:door:win"); }
        /// <summary>
        /// Finds the controller by tag on first use and caches it for later calls.
        /// </summary>
        private SlotController slotController
        {
            get
            {
                if (slotControllerField == null)
                {
                    slotControllerField = GameObject.FindGameObjectWithTag("SlotMenuGameContainer").GetComponent<SlotController>();
                }
                return slotControllerField;
            }
        }

        void Awake()
        {
            monkey = transform;
            monkeyBasePosition = monkey.localPosition;
            monkeyAnimator = GetComponent<Animator>();
            stuffAnimator = stuff.GetComponent<Animator>();
            SecondGame.SetActive(false);
        }

        void Start()
        {
            var infoBarObject = GameObject.FindGameObjectWithTag("InfoBarSlotMenu");
            if (infoBarObject != null)
            {
                bar = infoBarObject.GetComponent<SlotMenuInfoBar>();
            }
        }

        /// <summary>
        /// Order matters here. StartDoorGame is cleared before ResetBonus, so the UnblockRopes call
        /// inside it does not schedule the table round. ropes and table are replaced only after
        /// ResetBonus has reset the previous round's ropes and table.
        /// </summary>
        void OnEnable()
        {
            helmet = MainAnimator.IsHelmetActive;
            monkeyAnimator.SetBool("helmet", helmet);
            StopAllCoroutines();
            CancelInvoke();
            GameState.BonusGame.StartDoorGame = false;
            ResetBonus();
            ropes = new List<Rope>();
            ropesRoot.SetActive(true);
            table = null;
        }

        void OnDisable()
        {
            StopAllCoroutines();
            CancelInvoke();
        }

        /// <summary>
        /// ropesBlocked stays set until UnblockRopes, so a second pull is refused until then. The
        /// two moves run right after the request call, not inside the callback. They put the monkey
        /// 0.77 left of the rope; ShiftAnimation later adds 0.77, which leaves it at rope.X.
        /// </summary>
        public void PullRope(Rope rope)
        {
            if (ropesBlocked) return;
            if (ropes.Contains(rope)) return;
            ropes.Add(rope);
            ropesBlocked = true;
            // Runs as the request callback. A nonzero score takes the banana path, and zero takes
            // the falling-object path.
            System.Action monkeyPull = () =>
            {
                monkeyAnimator.SetTrigger("Pull");
                rope.Pull();
                if (GameState.BonusGame.Score != 0)
                {
                    Swallow(rope);
                }
                else
                {
                    Blow();
                }
            };
            ServerHelper.SafeBonusGameRequest(monkeyPull, EndGame);
            MoveOnX(monkey, rope.X - 0.77f);
            MoveOnX(stuff, rope.X);
        }

        void MoveOnX(Transform what, float toX)
        {
            Vector3 tmp = what.localPosition;
            tmp.x = toX;
            what.localPosition = tmp;
        }

        /// <summary>
        /// Picks one of three falling objects at random; the hit sound plays at 1.3 s. Without a
        /// helmet the round ends after 1.5 s plus one second per pulled rope, e.g. 4.5 s on the
        /// third rope. With a helmet nothing is scheduled, so the round waits for
        /// EndBlowWithHelmet.
        /// </summary>
        void Blow()
        {
            monkeyAnimator.SetTrigger("Blow");
            int s = Random.Range(0, 3);
            switch (s)
            {
                case 0:
                    stuffAnimator.SetTrigger("Anvil");
                    break;
                case 1:
                    stuffAnimator.SetTrigger("Cocos");
                    break;
                case 2:
                    stuffAnimator.SetTrigger("Brick");
                    break;
            }
            Invoke("PlayHitSound", 1.3f);
            if (!helmet)
            {
                Invoke("PlayRopeWinAnimations", 2.3f);
                Invoke("EndGame", 1.5f + ropes.Count);
            }
        }

        void PlayRopeWinAnimations()
        {
            foreach (var rope in ropeScores)
            {
                rope.PlayWinAnimationMessage();
            }
        }

        /// <summary>
        /// The banana path shows the score and coefficient on the pulled rope and times the eat and
        /// raise-score sounds to follow the swallow animation.
        /// </summary>
        void Swallow(Rope rope)
        {
            monkeyAnimator.SetTrigger("Swallow");
            stuffAnimator.SetTrigger("Banana");
            rope.ShowScore(GameState.BonusGame.Score, GameState.BonusGame.Coef);
            Invoke("SetWinScore", 1.6f);
            Invoke("PlayEatSound", 1.6f);
            Invoke("PlayRaiseScoreSound", 2.2f);
        }

        public void ShiftAnimation()
        {
            Vector3 tmp = monkey.localPosition;
            tmp.x += 0.77f;
            monkey.localPosition = tmp;
            stuffAnimator.SetTrigger("Wind");
        }

        /// <summary>
        /// Clearing the block also checks whether the table round has been flagged, so each unblock
        /// is a point where the round can move on.
        /// </summary>
        public void UnblockRopes()
        {
            ropesBlocked = false;
            CheckDoorGame();
        }

        /// <summary>
        /// The reset happens at once, but the slot controller is notified only after the end of the
        /// frame, through EndBonus.
        /// </summary>
        public void EndGame()
        {
            ResetBonus();
            StartCoroutine(EndBonus());
        }

        /// <summary>
        /// Puts the monkey back at its Awake position and unit scale and plays the Empty state on
        /// animator layer 1. It also clears the door-choice bools and resets the chosen table, if
        /// there is one, and every pulled rope.
        /// </summary>
        void ResetBonus()
        {
            monkey.localPosition = monkeyBasePosition;
            monkeyAnimator.Play("Empty", 1);
            monkey.localScale = Vector3.one;
            UnblockRopes();
            FindPrize.SetActive(true);
            SecondGame.SetActive(false);

            if (table != null) table.ResetTable();
            MonkeyDoorAnimationReset();
            foreach (var rope in ropes)
            {
                rope.ResetRope();
            }
        }

        IEnumerator EndBonus()
        {
            yield return new WaitForEndOfFrame();
            slotController.BonusGameEnded();
        }

        private void MonkeyDoorAnimationReset()
        {
            monkeyAnimator.SetBool("Left", false);
            monkeyAnimator.SetBool("Right", false);
            monkeyAnimator.SetTrigger("DoorReset");
        }

        /// <summary>
        /// The helmet takes one empty pull; after that, the next empty pull ends the round.
        /// </summary>
        public void EndBlowWithHelmet()
        {
            helmet = false;
            monkeyAnimator.SetBool("helmet", false);
            UnblockRopes();
        }

        public void MoveUpMonkeyForDoorGame()
        {
            transform.localPosition = new Vector3(0, -0.864f, 0);
            SecondGame.SetActive(true);
        }

        /// <summary>
        /// Runs on every UnblockRopes call. When the flag is set, the rope win animations start
        /// after 1 s and the table round starts after 7 s.
        /// </summary>
        void CheckDoorGame()
        {
            if (GameState.BonusGame.StartDoorGame)
            {
                Invoke("PlayRopeWinAnimations", 1f);
                Invoke("StartDoorGame", 7f);
            }
        }

        /// <summary>
        /// Resets the ropes and hides their root before moving the monkey to its fixed table-round
        /// position and starting the music.
        /// </summary>
        void StartDoorGame()
        {
            foreach (var rope in ropes)
            {
                rope.ResetRope();
            }
            ropesRoot.SetActive(false);
            monkeyAnimator.SetTrigger("Choice");
            MoveUpMonkeyForDoorGame();
            PlayDoorMusic();
        }

        /// <summary>
        /// Only the first table tapped is taken. Later taps return at once until the next OnEnable
        /// sets table back to null.
        /// </summary>
        public void TapOnTable(Table table)
        {
            if (this.table != null) return;
            this.table = table;
            System.Action monkeyTap = () =>
            {
                StopDoorMusic();
                PlayDoorOpenSound();
                FindPrize.SetActive(false);
                // On a win the door-win sound plays at 1 s, the eat sound at 1.6 s and the raise
                // sound at 2.2 s, and the round ends at 5.5 s. On a loss it ends at 3.5 s.
                if (GameState.BonusGame.Score != 0)
                {
                    monkeyAnimator.SetTrigger("Win");
                    table.Win(GameState.BonusGame.Coef);
                    Invoke("SetWinScore", 1.6f);
                    Invoke("PlayEatSound", 1.6f);
                    Invoke("PlayRaiseScoreSound", 2.2f);
                    Invoke("PlayDoorWinSound", 1.0f);
                    Invoke("EndGame", 5.5f);
                }
                else
                {
                    table.Lose();
                    monkeyAnimator.SetTrigger("Lose");
                    Invoke("PlayDoorLoseSound", 1.0f);
                    Invoke("EndGame", 3.5f);
                }
                // Turns the monkey toward the chosen table: left when table.X is smaller than its
                // x, right otherwise, equal x included.
                if (table.X < monkey.localPosition.x)
                {
                    monkeyAnimator.SetBool("Left", true);
                }
                else
                {
                    monkeyAnimator.SetBool("Right", true);
                }
            };
            ServerHelper.DoorBonusGameRequest(monkeyTap, EndGame);
        }

        void SetWinScore()
        {
        }

        /// <summary>
        /// Idle animations run only while the table round is not flagged and no table has been
        /// chosen.
        /// </summary>
        void Update()
        {
            if (!GameState.BonusGame.StartDoorGame && table == null)
            {
                idleSwitchTimer -= Time.deltaTime;
                if (idleSwitchTimer < 0)
                {
                    idleSwitchTimer = idleSwitchPeriod;
                    SetIdleAnimation();
                }
            }
        }

        private void SetIdleAnimation()
        {
            int what = Random.Range(0, 3);
            switch (what)
            {
                case 0:
                    monkeyAnimator.SetTrigger("Air");
                    break;
                case 1:
                    monkeyAnimator.SetTrigger("Tongue");
                    break;
                case 2:
                    monkeyAnimator.SetTrigger("Scroll");
                    break;
            }
        }
    }
}
