/*
 * On click, scrolls the slot list to the slot whose name matches SlotId, ignoring case, then
 * closes the Welcome popup.
 */
using UnityEngine;

public class WelcomePopupPlayController : MonoBehaviour
{
    public string SlotId;

    private void OnClick()
    {
        GameObject slotsListObject = GameObject.FindGameObjectWithTag("SlotsList");
        if (slotsListObject != null)
        {
            var slotsList = slotsListObject.GetComponent<SlotsList>();
            foreach (var slot in slotsList.slots)
            {
                if (slot.name.ToLower().Equals(SlotId.ToLower()))
                {
                    int index = slot.GetComponent<SlotItemCenterOnClick>().ItemIndex;
                    // Index 0 is skipped, so the first item never causes a scroll. The loop keeps
                    // going after a match, so a later slot with the same name wins.
                    if (index != 0)
                    {
                        slotsList.SetCurrentPosition(index);
                    }
                }
            }
        }
        PopupManager.Close("Welcome");
    }
}
