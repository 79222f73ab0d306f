/*
 * On click, closes this button's popup through PopupManager. The popup is the Popup field if set,
 * otherwise the button's parent, and its name has Unity's "(Clone)" suffix removed.
 */
using UnityEngine;
using UnitySlot;

public class ClosePopup : MonoBehaviour
{
	public GameObject Popup;

	private GameObject PopupPanel;
	private GameObject CurrentPopup;
	private string CurrentName;

	void Start()
	{
		if (gameObject)
		{
			CurrentPopup = gameObject.transform.parent.gameObject;
			if (Popup)
			{
				CurrentPopup = Popup;
			}
			CurrentName = CurrentPopup.name.Replace("(Clone)", string.Empty);

			PopupPanel = CurrentPopup.transform.parent.gameObject;
		}
	}

    private void OnClick()
    {
        LogUtil.D(this, string.Format("Close popup [{0}]", CurrentName));
		PopupManager.Close(CurrentName);
    }
}
