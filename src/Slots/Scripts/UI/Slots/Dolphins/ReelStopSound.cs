/*
 * On each reel stop, plays that reel's scatter clip if the reel shows a scatter and such a clip
 * exists. Otherwise it plays the common stop sound.
 */
using UnityEngine;
using System.Linq;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Dolphins {
    public class ReelStopSound : MonoBehaviour {
        private const int rowsNum = 3;

        [SerializeField] private int scatterIndex;

        #region Unity event functions

        /// <summary>
        /// ReelSymbols is read in groups of three per reel: key 2 checks cells 6, 7 and 8 and tries
        /// the clip "scatter2".
        /// </summary>
        private void StopReelMessage(int key) {
            var scattersForRing = GameState.CurrentGame.ReelSymbols
                .GetRange(rowsNum * key, rowsNum)                
                .Count(x => x == scatterIndex) > 0;

            var clip = "main:spinstop";
            if (scattersForRing) {
                var scatterClip = string.Format("scatter{0}", key);
                if (SoundManager.Instance.IsClipExists(scatterClip)) {
                    clip = scatterClip;
                }
            }

            SoundManager.Instance.Play(clip);
        }
        #endregion
    }
}
