/*
 * Runs the idle monkey on the reels screen. Every 5 to 10 seconds, while it is idle, it randomly
 * plays a ground kick, which also sets the linked mushroom to Fun, or a tummy kick. BonusMessage
 * switches it to putting down the mushroom when the first super game is a free game, and the
 * mushroom jumps out of its pan. Enabling resets it to Idle with its default sprite; enabling or
 * disabling this component also shows or hides the animator's object.
 */
using System;
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Monkey2
{
    public class MonkeyController : AniStateController
    {
        #region Inspector variables

        [SerializeField]
        private AniStateController mushroomAniController;

        [SerializeField]
        private Sprite defaultMonkeySprite;
        #endregion

        #region State

        private enum State
        {
            Unknown = -1,

            Idle = 0,
            GroundKick,
            TummyKick,
            PutsMushRoom,

            Count,
        }
        #endregion

        #region Monobehaviour

        private float timer = 0.0f;
        private float aniInterval = 5.0f;

        void OnEnable()
        {
            timer = 0.0f;
            SetState((int)State.Idle, (int)State.Idle, 0.5f);
            // Restores the default sprite on every enable.
            animator.GetComponent<SpriteRenderer>().sprite = defaultMonkeySprite;
            animator.gameObject.SetActive(true);
        }

        void OnDisable()
        {
            animator.gameObject.SetActive(false);
        }

        #endregion

        #region Messages

        public void BonusMessage()
        {
            if (GameState.CurrentGame.CurrentSuperGames.Count > 0 &&
                GameState.CurrentGame.CurrentSuperGames[0].Keyword == "freeGame")
            {
                // Both state arguments are PutsMushRoom, unlike the kicks, which name Idle as the
                // second state.
                SetState((int)State.PutsMushRoom, (int)State.PutsMushRoom, 0.5f);
                if (mushroomAniController != null)
                    mushroomAniController.SetState((int)MushroomAnimatorController.State.JumpOutOfPan, (int)MushroomAnimatorController.State.JumpOutOfPan, 0.5f);
            }
        }

        void FixedUpdate()
        {
            timer += Time.deltaTime;
            // The first check comes after 5 s; each pick then draws a new interval between 5 and
            // 10 s.
            if(timer < aniInterval)
                return;

            timer = 0.0f;
            aniInterval = UnityEngine.Random.Range(5.0f, 10.0f);

            if (CurState == (int)State.Idle)
            {
                // Range(0, 100) returns 0 to 99, so each kick has a 50% chance.
                int val = UnityEngine.Random.Range(0, 100);
                if (val < 50)
                {
                    SetState((int)State.GroundKick, (int)State.Idle, 0.5f);
                    // The mushroom controller is optional and is skipped when not assigned.
                    if (mushroomAniController != null)
                        mushroomAniController.SetState((int)MushroomAnimatorController.State.Fun, (int)MushroomAnimatorController.State.Idle, 0.5f);
                }
                else
                {
                    SetState((int)State.TummyKick, (int)State.Idle, 0.5f);
                }
            }
        }

        #endregion
    }
}
