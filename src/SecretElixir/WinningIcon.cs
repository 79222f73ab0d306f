/*
 * Controls one overlay cell above a reel symbol. It plays a clip named from the symbol id plus
 * ":win:overlay", ":freegame" or ":multiplier", and it shows a frame and a multiplier sprite. It
 * moves its back and icon renderers between three sorting levels: -8/-6 when hidden, 21/22 when
 * animating and 41/42 when framed.
 */
using UnityEngine;

namespace SecretElixir
{
    public class WinningIcon : MonoBehaviour
    {
        [SerializeField]
        SpriteRenderer frameRenderer;

        [SerializeField]
        SlotAnimationPlayer iconAnimationPlayer;

        [SerializeField]
        SpriteRenderer blackBack;

        [SerializeField]
        SpriteRenderer icon;

        [SerializeField]
        SpriteRenderer multiplierRenderer;

        public void PlayWinClip(int symbol)
        {
            gameObject.SetActive(true);

            // A clip that is already playing is left running, and PlayBottleClip does the same;
            // PlayFreeGameClip always calls TryPlayClip.
            if (!iconAnimationPlayer.Animate)
            {
                iconAnimationPlayer.TryPlayClip(symbol.ToString() + ":win:overlay");
            }

            blackBack.sortingOrder = 21;
            icon.sortingOrder = 22;
        }

        public void PlayFreeGameClip(int symbol)
        {
            gameObject.SetActive(true);

            iconAnimationPlayer.TryPlayClip(symbol.ToString() + ":freegame");

            // Hides the static icon and back until Show turns them on again.
            icon.enabled = false;
            blackBack.enabled = false;

        }

        public void PlayBottleClip(int symbol)
        {
            gameObject.SetActive(true);
            if (!iconAnimationPlayer.Animate)
            {
                iconAnimationPlayer.TryPlayClip(symbol.ToString() + ":multiplier");
            }
            blackBack.sortingOrder = 21;
            icon.sortingOrder = 22;
        }

        public void Show()
        {
            icon.enabled = true;
            blackBack.enabled = true;
        }

        public void ShowMultiplier(Sprite multiplier)
        {
            multiplierRenderer.sprite = multiplier;
        }

        public void ShowFrame(Sprite frame)
        {
            gameObject.SetActive(true);

            frameRenderer.sprite = frame;
            blackBack.sortingOrder = 41;
            icon.sortingOrder = 42;
        }

        public void HideFrame()
        {
            multiplierRenderer.sprite = null;
            frameRenderer.sprite = null;

            // Min only lowers the orders: a framed 41/42 drops to 21/22, while a hidden -8/-6
            // stays put.
            blackBack.sortingOrder = Mathf.Min(blackBack.sortingOrder, 21);
            icon.sortingOrder = Mathf.Min(icon.sortingOrder, 22);
        }

        public void Hide()
        {
            HideFrame();

            multiplierRenderer.sprite = null;

            blackBack.sortingOrder = -8;
            icon.sortingOrder = -6;

            // Stops the animation and blanks the player's sprite before the object is deactivated.
            iconAnimationPlayer.Animate = false;
            iconAnimationPlayer.GetComponent<SpriteRenderer>().sprite = null;
            gameObject.SetActive(false);
        }
    }
}
