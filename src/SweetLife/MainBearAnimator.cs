/*
 * Plays random idle animations on the main-screen bear and reacts to win and bonus messages. While
 * enabled, ProcessIdle first runs after 3 s and then every 7 s. WinMessage plays Eating and pushes
 * the next idle to 9 s later. BonusMessage plays a bonus sound and stops it after 3 s.
 */
using UnityEngine;

namespace SweetLife
{
    public class MainBearAnimator : MonoBehaviour
    {
        private Animator bear;

        private string[] bearIdleStates = 
        { 
            "Scratch",
            "PullEar",
            "Yawn",
            "SwingLeg"
        };

        private void Start()
        {
            bear = GetComponent<Animator>();
        }

        private void OnEnable()
        {
            InvokeRepeating("ProcessIdle", 3.0f, 7.0f);
        }

        private void OnDisable()
        {
            CancelInvoke();
        }

        /// <summary>
        /// Picks one of the four idle states with equal chance; Random.Range with ints excludes the
        /// upper bound.
        /// </summary>
        private void ProcessIdle()
        {
            int rand = Random.Range(0, bearIdleStates.Length);
            bear.Play(bearIdleStates[rand]);
        }

        private void WinMessage()
        {
            // Cancelling first keeps an idle from cutting into Eating.
            CancelInvoke("ProcessIdle");

            bear.Play("Eating");

            InvokeRepeating("ProcessIdle", 9.0f, 7.0f);
        }

        private void BonusMessage()
        {
            UnitySlot.SoundManager.Instance.Play("main:bonus:start");
            Invoke("StopBonusStartSound", 3.0f);
        }

        private void StopBonusStartSound()
        {
            UnitySlot.SoundManager.Instance.Stop("main:bonus:start");
        }
    }
}
