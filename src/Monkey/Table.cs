/*
 * Controls a prize table in a bonus scene. Win and Lose fire Animator triggers, and Win shows the
 * score. Then, 1.1 seconds later, it starts the shared BonusWinAnimation with the bonus game's
 * Score and Coef. From that point Update copies the animation's Coef into the label every frame,
 * until ResetTable clears the win flag and rewinds the rotation tween.
 */
using UnitySlot;
using UnityEngine;

namespace Monkey
{
    public class Table : MonoBehaviour
    {
        #region Inspector variables

        [SerializeField]
        private BonusWinAnimation winAnimation;

        [SerializeField]
        private UILabel score;

        [SerializeField]
        private TweenRotation scoreTween;
        #endregion
        private Animator animator;

        /// <summary>
        /// Set only when the delayed win animation starts; it gates the label refresh in Update.
        /// </summary>
        private bool win = false;

        private float x;
        public float X
        {
            get { return x; }
        }

        #region Methods

        void Awake()
        {
            animator = GetComponent<Animator>();
            x = transform.localPosition.x;
        }

        public void ResetTable()
        {
            win = false;
            score.text = string.Empty;
            scoreTween.tweenFactor = 0;
            scoreTween.ResetToBeginning();
            animator.SetTrigger("Reset");
        }

        public void Win(double score)
        {
            animator.SetTrigger("Win");
            // The cast drops any fraction, so a score of 12.7 shows as 12.
            this.score.text = ((ulong)score).ToString();

            Invoke("PlayWinAnimation", 1.1f);
        }

        void PlayWinAnimation()
        {
            win = true;
            winAnimation.Score = GameState.BonusGame.Score;
            winAnimation.Coef = GameState.BonusGame.Coef;
            winAnimation.PlayWinAnimationMessage();
        }

        void Update()
        {
            if (win)
            {
                score.text = ((ulong)winAnimation.Coef).ToString();
            }
        }

        public void Lose()
        {
            animator.SetTrigger("Lose");
        }

        #endregion
    }
}
