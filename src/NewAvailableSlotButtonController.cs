/*
 * On click, saves the session's next slot name as the selected slot preference and then clears it.
 * It shows the system preloader, destroys any SlotMenuLoader, loads GameHallLoader and closes all
 * popups.
 */
using UnityEngine;

public class NewAvailableSlotButtonController : MonoBehaviour
{
    private void OnClick()
    {	
        GamePrefs.Add("selectedSlotId", Core.Server.SessionData.Instance.NextSlotName);
        Core.Server.SessionData.Instance.NextSlotName = null;
        PopupManager.OpenSystemPopup();

        if(GameObject.Find("SlotMenuLoader") != null)
        {	
            NGUITools.Destroy(GameObject.Find("SlotMenuLoader"));
        }
        Application.LoadLevel("GameHallLoader");
              
        PopupManager.Close("NewLevelOpenNewSlot");
		PopupManager.CloseAllPopups();
    }
}
