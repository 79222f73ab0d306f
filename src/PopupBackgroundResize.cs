/*
 * Anchors this object's widget to the PopupPanel object and updates the anchors only on start.
 */
using UnityEngine;

public class PopupBackgroundResize : MonoBehaviour
{
	private UIWidget widget;

	void Start()
	{
		widget = GetComponent<UIWidget>();
		if (widget != null) {
			widget.SetAnchor(GameObject.Find("PopupPanel"));
			widget.updateAnchors = UIRect.AnchorUpdate.OnStart;
		}
	}
}
