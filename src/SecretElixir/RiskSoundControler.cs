/*
 * Plays the risk-game sounds: "risk:start" on each enable after the first, "risk:wait" when a step
 * begins, and "risk:win" on a double win, with PlayThrowSound stopping the wait loop.
 */
using System.Collections;
using UnityEngine;

namespace SecretElixir
{
    public class RiskSoundControler : MonoBehaviour
    {
        bool started;

        void Start()
        {
            // Start runs after the first OnEnable, so the first enable stays silent.
            started = true;
        }

        void OnEnable()
        {
            if (started)
            {
                UnitySlot.SoundManager.Instance.Play("risk:start");
            }
        }

        IEnumerator PlayWaitSoundOnEnable()
        {
            yield return new WaitForEndOfFrame();

            UnitySlot.SoundManager.Instance.Play("risk:wait");
        }

        public void DoubleNextStepMessage()
        {
            UnitySlot.SoundManager.Instance.Play("risk:wait");
        }

        public void PlayThrowSound()
        {
            UnitySlot.SoundManager.Instance.Stop("risk:wait");
        }

        public void DoubleWinMessage()
        {
            UnitySlot.SoundManager.Instance.Play("risk:win");
        }
    }
}
