/*
 * A per-cell overlay that shows a frame sprite around a reel symbol. Showing a frame or a clip
 * activates the object, and Hide clears the frame and deactivates it.
 */
using UnityEngine;

namespace BigRobbery
{
    public class WinningIcon : MonoBehaviour
    {
        [SerializeField] public SpriteRenderer frameRenderer;
        [SerializeField] SlotAnimationPlayer iconAnimationPlayer;
        [SerializeField] SpriteRenderer icon;


        public void Set(SlotAnimationPlayer iconPlayer)
        {
            iconAnimationPlayer = iconPlayer;
            icon = iconPlayer.GetComponent<SpriteRenderer>();
        }

        public void PlayWinClip(int symbol)
        {

            gameObject.SetActive(true);

        }

        public void Show()
        {
        }

        public void ShowFrame(Sprite frame)
        {
            gameObject.SetActive(true);
            frameRenderer.sprite = frame;
        }

        /// <summary>
        /// Only swaps the sprite and leaves the object active; ReelsDecor passes null to clear a
        /// frame.
        /// </summary>
        public void HideFrame(Sprite sprite)
        {
            frameRenderer.sprite = sprite;
        }

        public void Hide()
        {
            HideFrame(null);
            gameObject.SetActive(false);
        }
    }
}
