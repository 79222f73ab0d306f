/*
 * Resumes spinning from the not-enough-money popup by messaging the tagged slot container, and
 * closes the popup only if that container exists.
 */
using UnityEngine;

public class NotEnoughMoneyController : MonoBehaviour {
    public void ContinueSpin() {
        GameObject slotMenuGameContainer = GameObject.FindGameObjectWithTag("SlotMenuGameContainer");
        if (slotMenuGameContainer != null) {
            slotMenuGameContainer.BroadcastMessage("SpinMessage", SendMessageOptions.RequireReceiver);
            PopupManager.Close("NotEnoughMoney");
        }
    }
}
