/*
 * Overlay for one reel cell that plays a symbol's win clip and can draw a line frame over it.
 * Sorting orders set its layer: 2/4 when hidden, 5/6 while animating and 11/12 while framed.
 */
using System.Linq;
using UnityEngine;
using UnitySlot;

namespace OliversBar
{
    public class WinningIcon : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer frameRenderer;
        [SerializeField]
        private SlotAnimationPlayer iconAnimationPlayer;
        [SerializeField]
        private SpriteRenderer blackBack;
        [SerializeField]
        private SpriteRenderer icon;

        public void PlayWinClip(int symbol)
        {
            this.gameObject.SetActive(true);
            // A clip that is already running is left alone, so repeated wins on the same cell do
            // not restart it; symbol 7, for example, plays "7:win:overlay".
            if (!this.iconAnimationPlayer.Animate)
            {
                this.iconAnimationPlayer.TryPlayClip(symbol + ":win:overlay");
            }
            blackBack.sortingOrder = 5;
            icon.sortingOrder = 6;
        }

        public void Show()
        {
            icon.enabled = true;
            this.blackBack.enabled = true;
        }

        public void ShowFrame(Sprite frame)
        {
            this.gameObject.SetActive(true);
            frameRenderer.sprite = frame;
            blackBack.sortingOrder = 11;
            icon.sortingOrder = 12;
        }

        public void HideFrame()
        {
            frameRenderer.sprite = null;
            // Min only lowers the values: a framed icon drops from 11/12 to 5/6, while a hidden
            // one keeps 2/4.
            blackBack.sortingOrder = Mathf.Min(blackBack.sortingOrder, 5);
            icon.sortingOrder = Mathf.Min(icon.sortingOrder, 6);
        }

        public void Hide()
        {
            HideFrame();
            blackBack.sortingOrder = 2;
            icon.sortingOrder = 4;
            // The animation is stopped and its sprite cleared before deactivation, so the next
            // PlayWinClip starts from a blank sprite.
            this.iconAnimationPlayer.Animate = false;
            this.iconAnimationPlayer.GetComponent<SpriteRenderer>().sprite = null;
            this.gameObject.SetActive(false);
        }
    }
}
