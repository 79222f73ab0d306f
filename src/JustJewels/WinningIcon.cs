/*
 * Controls one reel cell's win overlay: an animation player, an icon, a dark backing and a frame
 * renderer. The sorting orders form three layers: 2/4 when hidden, 5/6 while animating, and 11/12
 * while framed above the paylines.
 */
using UnityEngine;
using UnitySlot;

namespace JustJewels {
    public class WinningIcon : MonoBehaviour {
        [SerializeField]
        private SpriteRenderer frameRenderer;

        [SerializeField]
        private SlotAnimationPlayer iconAnimationPlayer;

        [SerializeField]
        private SpriteRenderer blackBack;

        [SerializeField]
        private SpriteRenderer icon;

        public void PlayWinClip(int symbol) {
            if (!this.iconAnimationPlayer.Animate) {
                // The clip starts only when none is running, so repeated calls don't restart it.
                // The clip name is the symbol id followed by ":win:overlay".
                this.iconAnimationPlayer.TryPlayClip(symbol + ":win:overlay");
            }
            this.blackBack.sortingOrder = 5;
            this.icon.sortingOrder = 6;
        }

        public void Show() {
            this.icon.enabled = true;
            this.blackBack.enabled = true;
        }

        public void ShowFrame(Sprite frame) {
            this.frameRenderer.sprite = frame;
            this.blackBack.sortingOrder = 11;
            this.icon.sortingOrder = 12;
        }

        public void HideFrame() {
            this.frameRenderer.sprite = null;
            // Min drops a framed icon from 11/12 back to 5/6 but never raises a hidden icon from
            // 2/4.
            this.blackBack.sortingOrder = Mathf.Min(this.blackBack.sortingOrder, 5);
            this.icon.sortingOrder = Mathf.Min(this.icon.sortingOrder, 6);
        }

        public void Hide() {
            this.HideFrame();
            this.blackBack.sortingOrder = 2;
            this.icon.sortingOrder = 4;
            this.iconAnimationPlayer.Animate = false;
            // Clears the animation player's own renderer so the last clip frame is not left on
            // screen.
            this.iconAnimationPlayer.GetComponent<SpriteRenderer>().sprite = null;
        }
    }
}
