/*
 * Plays the double-up sounds: a start cue on each enable after the first, the waiting loop on
 * every new step, a stop of that loop on a throw, and a win cue.
 */
using System.Collections;
using UnityEngine;
using UnitySlot;

namespace JustJewels {
    public class RiskSoundControler : MonoBehaviour {
        private bool started;

        private void Start() {
            // OnEnable runs before Start, so started is still false on the first enable and the
            // start cue is skipped when the object first appears.
            this.started = true;
        }

        private void OnEnable() {
            if (this.started) {
                SoundManager.Instance.Play("risk:start");
            }
        }

        private IEnumerator PlayWaitSoundOnEnable() {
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
