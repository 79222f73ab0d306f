/*
 * Controls one winning-symbol overlay cell. It activates itself to play win, tunnel or free-game
 * clips, and it raises its background and icon above their normal sorting order while a frame is
 * shown. Show positions the background's texture window from the row and column encoded in the
 * object's name. Hide clears the frame and the animation sprite, then deactivates the object.
 */
using UnityEngine;

namespace Slots.Scripts.UI.Slots.Dolphins
{
    public class WinningIcon : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer frameRenderer;
        [SerializeField] private SlotAnimationPlayer iconAnimationPlayer;
        [SerializeField] private SpriteTail back;
        [SerializeField] private SpriteRenderer icon;

        public void PlayWinClip(int symbol)
        {
            this.gameObject.SetActive(true);
            // A win clip is not restarted while the player is already animating.
            if (!this.iconAnimationPlayer.Animate)
            {
                this.iconAnimationPlayer.TryPlayClip(symbol.ToString() + ":win:overlay");
            }
        }

        public void PlayTunnelClip()
        {
            this.gameObject.SetActive(true);
            this.iconAnimationPlayer.TryPlayClip("tunnel");
        }

        public void Show()
        {
            this.icon.enabled = true;
            this.back.gameObject.SetActive(true);
            // Takes the three characters before the last one, read as row:col. For example, a name
            // ending "(1:3)" yields row 1, col 3. TryParse leaves 0 for a non-numeric part.
            var rowCol = this.name.Substring(this.name.Length - 4, 3);
            var rowColParts = rowCol.Split(':');
            int row = 0;
            int.TryParse(rowColParts[0], out row);
            int col = 0;
            int.TryParse(rowColParts[1], out col);
            const float defaultWidth = 1F / 6.6F;
            const float defaultHeidth = 1F / 3.9F;
            Vector2 Offset = Vector2.one;
            // Worked example for col 2, row 0: x = (0.5 + 2.3) / 6.6 ≈ 0.424 and y = (0.45 + 2) /
            // 3.9 ≈ 0.628. Rows count down from 2, so row 0 gets the largest y.
            Offset.x = 0.5f * defaultWidth + 1.15f * col * defaultWidth;
            Offset.y = 0.45f * defaultHeidth + (2 - row) * defaultHeidth;
            Vector2 Scale = new Vector2(defaultWidth, defaultHeidth);
            this.back.Offset = Offset;
            this.back.Scale = Scale;
        }

        public void PlayFreeGameClip(int symbol)
        {
            this.gameObject.SetActive(true);
            this.iconAnimationPlayer.TryPlayClip(symbol.ToString() + ":freegame");
            // Hides the static icon and background so that only the free-game animation shows.
            this.icon.enabled = false;
            this.back.gameObject.SetActive(false);
        }

        public void ShowFrame(Sprite frame)
        {
            this.gameObject.SetActive(true);
            this.frameRenderer.sprite = frame;
            // Sorting orders 11 and 12 lift the background and icon above their normal 1 and 2
            // while framed; HideFrame restores them.
            this.back.GetComponent<Renderer>().sortingOrder = 11;
            this.icon.sortingOrder = 12;
        }

        public void HideFrame()
        {
            this.frameRenderer.sprite = null;
            this.back.GetComponent<Renderer>().sortingOrder = 1;
            this.icon.sortingOrder = 2;
        }

        public void Hide()
        {
            this.HideFrame();
            // Clearing Animate lets the next PlayWinClip start its clip again.
            this.iconAnimationPlayer.Animate = false;
            this.iconAnimationPlayer.GetComponent<SpriteRenderer>().sprite = null;
            this.gameObject.SetActive(false);
        }
    }
}
