/*
 * A pickable beehive in the safe bonus game. SafeController reads its index and position and calls
 * PlayWin or PlayLose. PlayWin hands the score and coefficient to a BonusWinAnimation, plays Win
 * and shows the score label a second later. Update keeps the label text equal to the animation's
 * coefficient.
 */
using UnityEngine;

namespace SweetLife
{
    public class SafeBeehive : MonoBehaviour
    {
        [SerializeField]
        private int index;
        private Animator animator;
        [SerializeField]
        private UILabel score;

        [SerializeField]
        private BonusWinAnimation scoreAnimation;

        /// <summary>
        /// Captured from localPosition in Start; SafeController uses only its x to place the
        /// crawling bear.
        /// </summary>
        public Vector3 Position { get; private set; }

        #region Unity messages

        private void Start()
        {
            Position = transform.localPosition;
            animator = GetComponent<Animator>();
        }

        private void OnEnable()
        {
            // The label stays hidden until ActivateScore runs after a win.
            this.score.gameObject.SetActive(false);
        }

        #endregion

        /// <summary>
        /// Reset all values.
        /// </summary>
        public void ResetScore()
        {
            // Zeroes the animation values, so the label reads 0 until the next win.
            scoreAnimation.Score = 0;
            scoreAnimation.Coef = 0;
        }

        /// <summary>
        /// Return index.
        /// </summary>
        public int GetIndex()
        {
            return this.index;
        }

        public void PlayWin(double score, int coef)
        {
            scoreAnimation.Score = score;
            scoreAnimation.Coef = coef;

            animator.Play("Win");
            Invoke("ActivateScore", 1.0f);
        }

        private void Update()
        {
            this.score.text = scoreAnimation.Coef.ToString();
        }

        private void ActivateScore()
        {
            this.score.gameObject.SetActive(true);
        }

        public void PlayLose()
        {
            animator.Play("Lose");
        }
    }
}
