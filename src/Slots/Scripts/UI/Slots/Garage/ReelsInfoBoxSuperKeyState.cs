/*
 * On enable, shows one arrow per collected double key, capped by the super-key count, and lets
 * only the last shown arrow animate. Once the counter reaches that count, the second background
 * sprite is used.
 */
using UnityEngine;

namespace Slots.Scripts.UI.Slots.Garage {
	public class ReelsInfoBoxSuperKeyState : MonoBehaviour {
		[SerializeField] private Animator[] arrows;
		[SerializeField] private Sprite[] backForSuperKeyInfo;
		[SerializeField] private SpriteRenderer backForSuperKey;

		void OnEnable() {
		    for (var i = 0; i < arrows.Length; i++) {
		        arrows[i].gameObject.SetActive(i < BonusGameKeys.DoubleKeysCounter);
		        arrows[i].GetComponent<Renderer>().enabled = true;
		        if (BonusGameKeys.DoubleKeysCounter < BonusGameKeys.DOUBLE_KEYS_FOR_SUPER_KEY) {
		            // Example: with a counter of 2, below the cap, arrows 0 and 1 are shown and
		            // only arrow 1 animates.
		            arrows[i].enabled = i + 1 == BonusGameKeys.DoubleKeysCounter;
		        }
		        else {
		            arrows[i].enabled = i + 1 == BonusGameKeys.DOUBLE_KEYS_FOR_SUPER_KEY;
		        }
				}

			backForSuperKey.sprite = BonusGameKeys.DoubleKeysCounter >= BonusGameKeys.DOUBLE_KEYS_FOR_SUPER_KEY ? backForSuperKeyInfo[1] : backForSuperKeyInfo[0];

		}
	}
}
