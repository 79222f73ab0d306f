/*
 * Plays a sound as each reel stops, using a per-reel scatter sound when that reel shows the
 * scatter index and such a clip exists, and stops the spin loops when key is 4.
 */
using UnityEngine;
using UnitySlot;
using System.Linq;

namespace BookOfRa {

    public class ReelStopSound : MonoBehaviour {

        private const int rowsNum = 3;
        [SerializeField] private int scatterIndex;

        private void StopReelMessage(int key) {

            // ReelSymbols holds three cells per reel in reel order, so key 2 reads indices 6 to 8.
            bool scatterOnTheReel = GameState.CurrentGame.ReelSymbols.GetRange(rowsNum * key, rowsNum).Count(x => x == scatterIndex) > 0;

            string soundClip = "main:spinstop";

            if(scatterOnTheReel) {
                string scatterSoundClip = string.Format("scatter{0}", key);
                if(SoundManager.Instance.IsClipExists(scatterSoundClip)) {
                    soundClip = scatterSoundClip;
                }
            } 

            SoundManager.Instance.Play(soundClip);

            if(key == 4) {
                SoundManager.Instance.Stop("mainspin:loop");
                SoundManager.Instance.Stop("freegame:spin:loop");
            }
        }
    }
}
