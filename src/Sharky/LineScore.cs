/*
 * Places the win-amount label and its frame half a unit above the target's local position, and
 * sets their text and sprite.
 */
using UnityEngine;

namespace Sharky
{
	public class LineScore : MonoBehaviour
	{
		[SerializeField]
		private UI2DSprite frameRenderer;

		[SerializeField]
		private UILabel label;

		public void Set(Sprite frame , string text , Transform target)
		{
            Vector3 pos = target.localPosition;

            pos.y += 0.5F;
            transform.localPosition = pos;

			label.text = text;
			frameRenderer.sprite2D = frame;
		}
	}
}
