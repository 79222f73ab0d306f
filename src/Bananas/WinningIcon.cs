/*
 * Shows one winning cell as a black backing plus an icon and keeps their sorting orders in three
 * layers: 2/4 when hidden, 5/6 while a win clip plays, and 11/12 while a frame sprite is shown.
 * HideFrame only lowers the frame layer, so a cell still showing a win stays at 5/6. Hide resets
 * everything and stops the overlay animation.
 */
using UnityEngine;

namespace Bananas {
    public class WinningIcon : MonoBehaviour {

        [SerializeField] private SpriteRenderer frameRenderer;
        [SerializeField] private SlotAnimationPlayer iconAnimationPlayer;

        [SerializeField] private SpriteRenderer blackBack;
        [SerializeField] private SpriteRenderer icon;

        public void PlayWinClip(int symbol) {

            // A clip that is already running is not restarted; for symbol 3 the clip name is
            // 3:win:overlay.
            if(!iconAnimationPlayer.Animate) {
                iconAnimationPlayer.TryPlayClip(symbol + ":win:overlay");
            }

            blackBack.sortingOrder = 5;
            icon.sortingOrder = 6;
        }
        
        public void Show() {
            icon.enabled = true;
            blackBack.enabled = true;
        }

        public void ShowFrame(Sprite frame) {
            frameRenderer.sprite = frame;
            blackBack.sortingOrder = 11;
            icon.sortingOrder = 12;
        }

        public void HideFrame() {
            frameRenderer.sprite = null;
            blackBack.sortingOrder = Mathf.Min(blackBack.sortingOrder, 5);
            icon.sortingOrder = Mathf.Min(icon.sortingOrder, 6);
        }

        public void Hide() {
            HideFrame();
            blackBack.sortingOrder = 2;
            icon.sortingOrder = 4;

            iconAnimationPlayer.Animate = false;

            iconAnimationPlayer.GetComponent<SpriteRenderer>().sprite = null;
        }

    }
}
