/*
 * Sets this object's label to the session's SoonSlotName, keeping the existing text when that name
 * is null or empty.
 */
using Core.Server;
using UnityEngine;

public class SoonSlotLabel : MonoBehaviour
{
    private void Start ()
    {
        var soonSlotLabel = gameObject.GetComponent<UILabel>();

        if (soonSlotLabel != null && !string.IsNullOrEmpty(SessionData.Instance.SoonSlotName))
        {
            soonSlotLabel.text = SessionData.Instance.SoonSlotName;
        }
	}
}
