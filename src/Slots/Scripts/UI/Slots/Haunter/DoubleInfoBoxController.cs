/*
 * Toggles the double-up info box between two states: objState[0] each time the object is enabled,
 * and objState[1] after a lost double-up.
 */
using UnityEngine;

namespace Slots.Scripts.UI.Slots.Haunter
{
    public class DoubleInfoBoxController : MonoBehaviour
    {
        public GameObject[] objState;

        private void OnEnable() {
            this.objState[0].SetActive(true);
            this.objState[1].SetActive(false);
        }

        public void DoubleLoseMessage() {
            this.objState[0].SetActive(false);
            this.objState[1].SetActive(true);
        }
    }
}
