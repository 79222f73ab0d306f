/*
 * Controls one reel cell's win overlay: a frame sprite, an animation player, a dark backing and an
 * icon whose sorting orders mark its state, 5/6 when winning, 11/12 when framed, 2/4 when hidden.
 */
using System;
using UnityEngine;

namespace Columbus
{
	public class WinningIcon : MonoBehaviour
	{
		[SerializeField] private SpriteRenderer frameRenderer;
		[SerializeField] private SlotAnimationPlayer iconAnimationPlayer;
		[SerializeField] private SpriteRenderer blackBack;
		[SerializeField] private SpriteRenderer icon;
		
		/// <summary>
		/// Does not restart a clip already animating; symbols above 9 use the free-spin clip when
		/// freespin is true.
		/// </summary>
		public void PlayWinClip(int symbol, Boolean freespin)
		{
			if (!iconAnimationPlayer.Animate)
			{
				if (symbol > 9 && freespin)
				{
					iconAnimationPlayer.TryPlayClip(symbol + ":freespin:overlay");
				}
				else
				{
					iconAnimationPlayer.TryPlayClip(symbol + ":win:overlay");
				}
			}

			blackBack.sortingOrder = 5;
			icon.sortingOrder = 6;
		}

		public void Show()
		{
			icon.enabled = true;
			blackBack.enabled = true;
		}

		public void PlayFreeGameClip(int symbol)
		{
			iconAnimationPlayer.TryPlayClip(symbol + ":freegame");
			icon.enabled = false;
			blackBack.enabled = false;
		}

		public void ShowFrame(Sprite frame)
		{
			this.frameRenderer.sprite = frame;
			blackBack.sortingOrder = 11;
			icon.sortingOrder = 12;
		}

		public void HideFrame()
		{
			frameRenderer.sprite = null;
			// Min drops a framed cell back to 5/6 but never raises a hidden one from 2/4.
			blackBack.sortingOrder = Mathf.Min(blackBack.sortingOrder, 5);
			icon.sortingOrder = Mathf.Min(icon.sortingOrder, 6);
		}

		public void Hide()
		{
			HideFrame();
			blackBack.sortingOrder = 2;
			icon.sortingOrder = 4;
			// Also stops the animation and clears its sprite, unlike HideFrame.
			iconAnimationPlayer.Animate = false;
			iconAnimationPlayer.GetComponent<SpriteRenderer>().sprite = null;
		}
	}
}
