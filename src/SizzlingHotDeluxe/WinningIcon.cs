/*
 * Drives one reel cell's win overlay: an icon played through SlotAnimationPlayer, a black backing
 * and a frame sprite. Sort orders are 2/4 at rest, 5/6 once a win clip plays and 11/12 while
 * framed; HideFrame lowers only to 5/6, so a played win stays above resting cells.
 */
using UnityEngine;
using UnitySlot;

namespace SizzlingHotDeluxe {
    public class WinningIcon : MonoBehaviour {
        [SerializeField] private SpriteRenderer frameRenderer;
        [SerializeField] private SlotAnimationPlayer iconAnimationPlayer;
        [SerializeField] private SpriteRenderer blackBack;
        [SerializeField] private SpriteRenderer icon;

        public void PlayWinClip(int symbol) {
            // A running clip is left alone; otherwise symbol 3, for example, plays
            // "3:win:overlay".
            if (!iconAnimationPlayer.Animate) {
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
