/*
 * Plays the sounds of the risk screen: a start sound each time the object is re-enabled, and wait,
 * stop-wait and win sounds on demand.
 */
using UnityEngine;
using UnitySlot;
using System.Collections;
using System.Collections.Generic;

namespace Sharky {
    public class RiskSoundControler : MonoBehaviour
    {
        /// <summary>
        /// Unity calls OnEnable before Start on the first activation, so this flag keeps
        /// "risk:start" from playing then.
        /// </summary>
        private bool started = false;

        void Start()
        {
            started = true;
        }

        void OnEnable()
        {
            if(started)
                SoundManager.Instance.Play("risk:start");
        }

        IEnumerator PlayWaitSoundOnEnable()
        {
            yield return new WaitForEndOfFrame();
            SoundManager.Instance.Play("risk:wait");
        }

        public void DoubleNextStepMessage()
        {
            SoundManager.Instance.Play("risk:wait");
        }

        /// <summary>
        /// Only stops the waiting loop, which DoubleNextStepMessage started.
        /// </summary>
        public void PlayThrowSound()
        {
            SoundManager.Instance.Stop("risk:wait");
        }

        public void DoubleWinMessage()
        {
            SoundManager.Instance.Play("risk:win");
        }
    }
}
