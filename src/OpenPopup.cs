/*
 * On click, opens the named popup through PopupManager, first broadcasting from_popup as the
 * source when the source is FromPopup.
 */
using UnityEngine;

public class OpenPopup : MonoBehaviour 
{
	public string popupName;
    public PopupSource popupSource;

    public bool CheckOpenedPopup = true;

    private void OnClick()
    {	
    	if (!popupName.Equals(string.Empty))
    	{
    		// This reads as (check on and none open) or (check off). So the popup opens unless
    		// checking is on and a popup is already open.
    		if (CheckOpenedPopup && !PopupManager.IsOpenedPopupExist() || !CheckOpenedPopup)
    		{
    			if (popupSource.Equals(PopupSource.FromPopup))
    			{
					PopupManager.Instance.BroadcastMessage("SetPopupSource", "from_popup");
    			}
				PopupManager.Open(popupName);
				return;
			}
    	}

		LogUtil.D("No name popup");
    }
}
