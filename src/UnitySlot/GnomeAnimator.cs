/*
 * Plays random gnome animation triggers in the main slot game. Update fires idle triggers on a
 * timer, a spin start or a risk win fires win triggers, and a risk loss fires lose triggers. It
 * overrides CharacterAnimator's risk hooks and ResetState, which go through AnimateRandom or
 * ResetAnimation.
 */
using System.Collections;
using UnityEngine;

namespace UnitySlot
{
    public class GnomeAnimator : CharacterAnimator
    {
        private Animator _anim;
        /// <summary>
        /// The first idle trigger fires 5 seconds into play. After that, AnimateRandom sets it 7
        /// seconds past each trigger, because integer Random.Range(7, 8) only returns 7.
        /// </summary>
        private float nextIdleTime = 5.0f;

        private string[] triggersIdle = new string[] {"Yawn", "Blink", "Tired"};
        private string[] triggersLose = new string[] {"BadGemThrow", "BadGemCrush"};

        private string[] triggersWin = new string[]
        {
            "PlaceGemAndSmile",
            "SmileAndPickup",
            "GoodGemTake",
            "GoodGemTakeAndSmile"
        };

        // Use this for initialization
        void Start()
        {
            _anim = GetComponent<Animator>();
        }

        // Update is called once per frame
        void Update()
        {
            if (Time.time < nextIdleTime) return;

            AnimateRandom(triggersIdle);
        }

        public void WinMessage()
        {
        }

        void SpinStartMessage()
        {
            AnimateRandom(triggersWin);
        }

        void SpinCompleteMessage()
        {
        }

        public override void RiskWinAnimate()
        {
            AnimateRandom(triggersWin);
        }

        public override void RiskLoseAnimate()
        {
            AnimateRandom(triggersLose);
        }

        public override void RiskWinForward()
        {
            // A one-entry array makes AnimateRandom pick that trigger every time.
            AnimateRandom(new string[] {"PlaceGemAndSmile"});
        }

        public override void ResetState()
        {
            ResetAnimation();
        }

        void AnimateRandom(string[] triggers)
        {
            if (triggers.Length < 1) return;

            ResetAnimation();

            // Integer Random.Range excludes the maximum, so every index of triggers can be picked
            // and none is out of range.
            var rnd = Random.Range(0, triggers.Length);
            _anim.SetTrigger(triggers[rnd]);

            // Any trigger, not only an idle one, pushes back the next idle trigger.
            nextIdleTime = Time.time + Random.Range(7, 8);
        }

        void ResetAnimation()
        {
        }

        IEnumerator ResetAnimator()
        {
            yield return 0;
            _anim.speed = 1;
        }
    }
}
