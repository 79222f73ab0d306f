/*
 * Shows the double-up info box. ResetState hides the win, loss and forward panels and shows the
 * "double to" value, and each Risk override swaps that value for its panel. DoubleNextStepMessage
 * sets the value to twice the current total win and resets the box, which also rescales the number
 * to fit.
 */
using System.Collections;
using System.Collections.Generic;
using UnitySlot;
using UnityEngine;

namespace Slots.Scripts.UI.Slots.Monkey2
{
    public class DoubleInfoBoxAnimator : CharacterAnimator
    {
        #region Inspector variables
        [SerializeField]
        private GameObject showWhenLoss;
        [SerializeField]
        private GameObject showWhenWin;
        [SerializeField]
        private GameObject showWhenForward;
        [SerializeField]
        private GameObject doubleTo;
        [SerializeField]
        private SpriteNumber doubleToValue;        

        #endregion

        #region Monobehaviour

        void OnEnable()
        {
            // The box is reset each time it is enabled, as well as on Start.
            ResetState();
        }
        void Start()
        {
            ResetState();
        }
        #endregion

        #region Overridable

        public override void RiskWinAnimate()
        {
            doubleTo.SetActive(false);
            showWhenWin.SetActive(true);
            StartCoroutine(StartWinAnimation());
        }

        /// <summary>
        /// Sets the win panel's animator to state 1 for half a second, then back to 0.
        /// </summary>
        IEnumerator StartWinAnimation()
        {
            showWhenWin.GetComponent<Animator>().SetInteger("state", 1);
            yield return new WaitForSeconds(0.5f);
            showWhenWin.GetComponent<Animator>().SetInteger("state", 0);
        }

        public override void RiskLoseAnimate()
        {
            showWhenLoss.SetActive(true);
            doubleTo.SetActive(false);
        }

        public override void ResetState()
        {
            showWhenForward.SetActive(false);
            showWhenLoss.SetActive(false);
            showWhenWin.SetActive(false);
            doubleTo.SetActive(true);
            // Values longer than six digits shrink to 70%: 1234567, with seven digits, gets 0.7,
            // while 999999 keeps 1.0.
            float k = doubleToValue.Value.ToString().Length > 6 ? 0.7f : 1.0f;
            doubleToValue.transform.localScale = new Vector3(k, k, 1);
        }

        public override void RiskWinForward()
        {
            doubleTo.SetActive(false);
            showWhenForward.SetActive(true);
        }

        #endregion

        #region Messages

        void DoubleNextStepMessage()
        {
            // Truncates to whole units: a total win of 12.5 gives 25, and 12.3 gives 24.
            doubleToValue.Value = (ulong)(GameState.CurrentGame.TotalWinScore * 2.0);

            ResetState();
        }

        #endregion
    }
}
