/*
 * Plays the risk-game sounds: a start sound each time the object is re-enabled after its first
 * start, plus public hooks that start, stop or play the wait and win sounds.
 */
using UnityEngine;
using System.Collections;
using UnitySlot;

namespace Bananas {

    public class RiskSoundControler : MonoBehaviour {
        
        /// <summary>
        /// Unity runs the first OnEnable before Start, so this flag keeps risk:start silent on the
        /// initial enable and lets it play on every later one.
        /// </summary>
        private bool started;

        void Start() {
            started = true;
        }

        void OnEnable() {

            if(started) {
                SoundManager.Instance.Play("risk:start");
            }
        }

        IEnumerator PlayWaitSoundOnEnable() {
            
            yield return new WaitForEndOfFrame();
            SoundManager.Instance.Play("risk:wait");
        }

        public void DoubleNextStepMessage() {
            SoundManager.Instance.Play("risk:wait");
        }
        
        public void PlayThrowSound() {
            SoundManager.Instance.Stop("risk:wait");
        }
        
        public void DoubleWinMessage() {
            SoundManager.Instance.Play("risk:win");
        }
    }
}
