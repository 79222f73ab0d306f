/*
 * Shows what a double would pay: twice the current total win, followed by " ?", on every label.
 * State object 0 is shown on enable, and object 1 after a loss message.
 */
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Keks
{
    public class DoubleInfoBoxController : MonoBehaviour
    {
        public GameObject[] objState;
        
        [SerializeField]
        private UILabel[] doubleToValues;

        private void OnEnable()
        {
            objState[0].SetActive(true);
            objState[1].SetActive(false);

            foreach (var label in doubleToValues)
            {
	            // The cast applies before the multiplication, so a total of 150 shows as 300.
	            label.text = StringUtil.FormatMoney((ulong) GameState.CurrentGame.TotalWinScore*2) + " ?";
            }
        }

        public void DoubleLoseMessage()
        {
            objState[0].SetActive(false);
            objState[1].SetActive(true);

        }

        private void DoubleNextStepMessage()
        {
            // A zero total leaves the labels showing the last doubled amount instead of 0.
            if (GameState.CurrentGame.TotalWinScore == 0) return;

            foreach (var label in doubleToValues)
            {
                label.text = StringUtil.FormatMoney((ulong) GameState.CurrentGame.TotalWinScore*2) + " ?";
            }
        }
    }
}
