/*
 * Drives one rope prop in a bonus scene: its Animator gets Pull and Reset triggers, and a score
 * label under it slides in with a tween and is cleared again. Awake caches the animator, and takes
 * the label and tween from the score transform, so score must be assigned in the Inspector before
 * the object wakes. Every frame Update copies the Coef of the linked BonusWinAnimation into the
 * label, so ShowScore and HideScore change the text by setting that Coef.
 */
using UnitySlot;
using UnityEngine;

namespace Monkey
{
    public class Rope : MonoBehaviour
    {
        #region Const

        private const float basescoreY = -20.0f;

        #endregion

        #region Inspector variables

        [SerializeField]
        private BonusWinAnimation scoreAnimation;

        [SerializeField]
        private Transform rope;

        #endregion

        #region Members

        private Animator ropeAnimator;

        [SerializeField]
        private Transform score;
        private UILabel scoreLabel;
        private TweenPosition scoreTween;

        /// <summary>
        /// Local x of the rope, cached in Awake and exposed through X.
        /// </summary>
        private float x;
        public float X
        {
            get { return x; }
        }

        #endregion

        #region Private methods

        void Awake()
        {
            x = transform.localPosition.x;
            ropeAnimator = GetComponent<Animator>();
            scoreLabel = score.GetComponent<UILabel>();
            scoreTween = score.GetComponent<TweenPosition>();
        }

        #endregion

        #region Public methods

        public void ResetRope()
        {
            ropeAnimator.SetTrigger("Reset");
            HideScore();
        }

        #endregion

        #region Methods

        private void HideScore()
        {
            // Parks the label at local y 20, the start of its slide, and zeroes the values that
            // Update copies into it.
            Vector3 pos = score.localPosition;
            pos.y = 20.0f;
            score.localPosition = pos;
            scoreAnimation.Score = 0.0;
            scoreAnimation.Coef = 0;
            scoreLabel.text = string.Empty;
        }

        public void ShowScore(double score, int coef)
        {
            scoreAnimation.Score = score;
            scoreAnimation.Coef = coef;
            scoreLabel.text = coef.ToString();
            // Rewinds the tween to its start, so a repeat call replays the full slide.
            scoreTween.tweenFactor = 0.0f;
            scoreTween.PlayForward();
        }

        void Update()
        {
            scoreLabel.text = scoreAnimation.Coef.ToString();
        }

        public void Pull()
        {
            ropeAnimator.SetTrigger("Pull");
        }

        #endregion
    }
}
