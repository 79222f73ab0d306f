/*
 * Places a score badge half a unit above a target's local position and sets its text and frame
 * sprite; the position is copied as is, so both objects should share a parent space.
 */
using UnityEngine;

namespace OliversBar
{
    public class LineScore : MonoBehaviour
    {
        [SerializeField] private UI2DSprite frameRenderer;
        [SerializeField] private UILabel label;

        public void Set(Sprite frame, string text, Transform target)
        {
            var pos = target.localPosition;
            pos.y += 0.5f;
            transform.localPosition = pos;
            label.text = text;
            frameRenderer.sprite2D = frame;
        }
    }
}
