/*
 * Plays the risk game sounds: the start cue when the object is re-enabled, and the wait, win and
 * throw cues from its message methods.
 */
using System.Collections;
using UnityEngine;
using UnitySlot;

namespace OliversBar
{
    public class RiskSoundControler : MonoBehaviour
    {
        /// <summary>
        /// Set in Start, which runs after the first OnEnable, so the start cue is skipped on the
        /// first activation and played on later ones.
        /// </summary>
        private bool started;

        void Start()
        {
            this.started = true;
        }

        void OnEnable()
        {
            if (started)
            {
                SoundManager.Instance.Play("risk:start");
            }
        }

        private IEnumerator PlayWaitSoundOnEnable()
        {
            yield return new WaitForEndOfFrame();
            SoundManager.Instance.Play("risk:wait");
        }

        public void DoubleNextStepMessage()
        {
            SoundManager.Instance.Play("risk:wait");
        }

        /// <summary>
        /// A throw only stops the wait sound; nothing new plays.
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
