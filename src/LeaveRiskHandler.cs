/*
 * Stops the "risk:wait" sound whenever this object is enabled or receives a spin message.
 */
using UnityEngine;
using UnitySlot;

public class LeaveRiskHandler : MonoBehaviour {
    private void OnEnable() {
         SoundManager.Instance.Stop("risk:wait");         
    }
    
    private void SpinMessage() {
        SoundManager.Instance.Stop("risk:wait");
    }
}
