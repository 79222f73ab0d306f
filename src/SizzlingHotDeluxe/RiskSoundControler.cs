/*
 * Plays risk-game sounds on messages: a start sound on every enable after the first (Start runs
 * after the first OnEnable), the waiting sound on each next double step, stopping it on a throw,
 * and a win sound.
 */
using UnityEngine;
using System.Collections;
using UnitySlot;

namespace SizzlingHotDeluxe {

    public class RiskSoundControler : MonoBehaviour {

        private bool started = false;

        private void Start() {
            started = true;
        }

        void OnEnable() {
            if (started)
                SoundManager.Instance.Play("risk:start");
        }


        IEnumerator PlayWaitSoundOnEnable( ) {
            yield return new WaitForEndOfFrame( );
	        SoundManager.Instance.Play("risk:wait");
        }

        public void DoubleNextStepMessage() {
            SoundManager.Instance.Play("risk:wait");
        }

        public void PlayThrowSound( ) {
            SoundManager.Instance.Stop("risk:wait");
        }

        public void DoubleWinMessage() {
            SoundManager.Instance.Play("risk:win");
        }
    }
}
