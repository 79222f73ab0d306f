using UnitySlot;

namespace Pirate
{
    /// <summary>
    /// Has no state of its own; it exists so an animation clip can trigger a sound.
    /// </summary>
    public class DiceSelector : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// call by animation event
        /// </summary>
        public void PlayDiceSound()
        {
            SoundManager.Instance.Play("bonus:barrel:dice");
        }
    }
}
