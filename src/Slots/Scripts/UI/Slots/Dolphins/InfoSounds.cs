/*
 * Plays the info open and close sounds on enable and disable. The flags are set only after the
 * check, so the first enable and the first disable stay silent.
 */
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Dolphins {
	public class InfoSounds : MonoBehaviour {
		private bool skipFirstSoundEnable;
		private bool skipFirstSoundDisable;

		private void OnEnable() {
			if (SoundManager.Instance != null && skipFirstSoundEnable) {
				SoundManager.Instance.Play("info:open");
			}
			skipFirstSoundEnable = true;
		}

		private void OnDisable() {
			if (skipFirstSoundDisable && SoundManager.Instance != null) {
				SoundManager.Instance.Play("info:close");
			}
			skipFirstSoundDisable = true;
		}
	}
}
