/*
 * Overlay for one reel-grid position that shows win animations, a frame outline and a star effect.
 * Sorting orders set its layer: 2 and 4 when fully hidden, 5 and 6 during a win clip, and 11 and
 * 12 while framed.
 */
using UnityEngine;
using UnitySlot;

namespace LuckyLady {
	public class WinningIcon : MonoBehaviour {

		#region Editor values
		[SerializeField]
		private SpriteRenderer frameRenderer;
		[SerializeField]
		private SlotAnimationPlayer iconAnimationPlayer;
		[SerializeField]
		private SpriteRenderer blackBack;
		[SerializeField]
		private SpriteRenderer icon;
		[SerializeField]
		private SlotAnimationPlayer starsAnimationPlayer;
		#endregion
		
		public void PlayWinClip (int symbol, bool freespin) {
			// A clip that is already running is left alone, so a symbol in several wins keeps its
			// first clip; symbol 12 uses its own clip during free play.
			if (!iconAnimationPlayer.Animate) {
				if (symbol == 12 && freespin) {
					iconAnimationPlayer.TryPlayClip("12:freespin:overlay");		
				}
				else {
					iconAnimationPlayer.TryPlayClip(symbol + ":win:overlay");				
				}
			}
			blackBack.sortingOrder = 5;
			icon.sortingOrder = 6;
		}
		
		public void PlayScatterClip (bool freespin) {
			iconAnimationPlayer.TryPlayClip(freespin ? "13:freespin:overlay" : "scatter");
			blackBack.sortingOrder = 5;
			icon.sortingOrder = 6;
		}
		
		public void Show () {
			icon.enabled = true;
			blackBack.enabled = true;
		}
		
		public void PlayFreeGameClip(int symbol) {
			iconAnimationPlayer.TryPlayClip(symbol + ":freegame");
			icon.enabled = false;
			blackBack.enabled = false;
		}
		
		public void ShowFrame (Sprite frame) {
			frameRenderer.sprite = frame;
			blackBack.sortingOrder = 11;
			icon.sortingOrder = 12;
		}
		
		/// <summary>
		/// Min only lowers the orders: a framed icon drops to 5 and 6, while a hidden one stays at
		/// 2 and 4.
		/// </summary>
		public void HideFrame () {
			frameRenderer.sprite = null;
			blackBack.sortingOrder = Mathf.Min(blackBack.sortingOrder, 5);
			icon.sortingOrder = Mathf.Min(icon.sortingOrder, 6);
		}
		
		/// <summary>
		/// Clears the animation player's sprite so the overlay shows nothing after the clip stops.
		/// </summary>
		public void Hide () {
			HideFrame();
			blackBack.sortingOrder = 2;
			icon.sortingOrder = 4;
			iconAnimationPlayer.Animate = false;
			iconAnimationPlayer.GetComponent<SpriteRenderer>().sprite = null;
		}
		
		#region Icons Animations
		public void ShowStar () {
			starsAnimationPlayer.Animate = false;
			starsAnimationPlayer.TryPlayClip("stars:show");
		}
		
		public void HideStar () {
			starsAnimationPlayer.Animate = false;
			starsAnimationPlayer.TryPlayClip("stars:hide");
		}
		
		public void StopStar () {
			starsAnimationPlayer.Animate = false;
			starsAnimationPlayer.GetComponent<SpriteRenderer>().sprite = null;
		}
		#endregion
	}
}
