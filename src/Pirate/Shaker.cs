/*
 * Plays the risk-game sounds. The waiting sound starts on each double step and stops when
 * PlayThrowSound starts the opening sound. The win or lose sound plays 1.6 seconds after the
 * matching result message.
 */
using System.Collections;
using UnityEngine;
using UnitySlot;

namespace Pirate
{
    public class Shaker : MonoBehaviour
    {
        private bool start;

        private void OnEnable()
        {
        }

        private IEnumerator PlayWaitSoundOnEnable()
        {
            yield return new WaitForEndOfFrame();
            SoundManager.Instance.Play("risk:wait");
        }

        /// <summary>
        /// Call from game message
        /// </summary>
        public void DoubleNextStepMessage()
        {
            SoundManager.Instance.Play("risk:wait");
        }

        /// <summary>
        /// Call from animation
        /// </summary>
        public void PlayThrowSound()
        {
            SoundManager.Instance.Stop("risk:wait");
            SoundManager.Instance.Play("risk:open");
        }

        public void DoubleWinMessage()
        {
            // Invoke finds the method by name, so renaming Win or Lose would break these calls
            // without any compile error.
            Invoke("Win", 1.6f);
        }

        public void DoubleLoseMessage()
        {
            Invoke("Lose", 1.6f);
        }

        private void Win()
        {
            SoundManager.Instance.Play("risk:win");
        }

        private void Lose()
        {
            SoundManager.Instance.Play("risk:lose");
        }
    }
}
