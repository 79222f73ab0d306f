/*
 * Places a line-score badge half a unit above the target's local position and sets its text and
 * frame sprite.
 */
using UnityEngine;

namespace BookOfRa {
	public class LineScore : MonoBehaviour {

        [SerializeField] private UI2DSprite frameRenderer;
        [SerializeField] private UILabel label;

        public void Set(Sprite frame, string text, Transform target) {

            Vector3 pos = target.localPosition;
            pos.y += 0.5f;

            transform.localPosition = pos;
            label.text = text;
            frameRenderer.sprite2D = frame;
        }
    }
}
