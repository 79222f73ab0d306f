/*
 * Shows one of the inspector-set format strings in a label, filling {0} and {1} with the two
 * amounts formatted as money; a state outside the array is ignored.
 */
using UnityEngine;

namespace Slots.Scripts.UI.Slots.Dolphins {
	public class InfoBox : MonoBehaviour {
		[SerializeField] private string[] infoBoxTexts;
		[SerializeField] private UILabel text;

		public void SetInfoState(int state, ulong value1 = 0, ulong value2 = 0) {
			if (state < 0 || state >= infoBoxTexts.Length) {
				return;
			}

			text.text = string.Format(infoBoxTexts[state], StringUtil.FormatMoney(value1), StringUtil.FormatMoney(value2));
		}
	}
}
