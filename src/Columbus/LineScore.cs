/*
 * Places a score badge half a unit above the target's local position and shows the given text and
 * frame sprite.
 */
using System;
using UnityEngine;

namespace Columbus
{
	public class LineScore : MonoBehaviour
	{
		[SerializeField] private UI2DSprite frameRenderer;
		[SerializeField] private UILabel label;
		
		public void Set(Sprite frame, String text, Transform target)
		{
			Vector3 position = target.localPosition;
			position.y += 0.5f;
			transform.localPosition = position;
			
			label.text = text;
			frameRenderer.sprite2D = frame;
		}
	}
}
