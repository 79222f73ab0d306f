/*
 * Component with empty enable and disable handlers; it adds no behaviour.
 */
using UnityEngine;
using UnitySlot;

namespace SizzlingHotDeluxe {
    public class InfoSound : MonoBehaviour {

        void OnEnable() {
        }

        void OnDisable() {
        }
    }
}
