using UnityEngine;

public static class CommonHelper
{
	public static SlotController SlotController
	{
		get
		{
			// Searches by tag on every read and returns null when no object has the tag.
			var obj = GameObject.FindGameObjectWithTag("SlotMenuGameContainer");
			if(obj != null)
				return obj.GetComponent<SlotController>();
			else
				return null;
		}
	}

	public static SlotMenuInfoBar SlotMenuInfoBar
	{
		get
		{
			var obj = GameObject.FindGameObjectWithTag("InfoBarSlotMenu");
			if(obj != null)
				return obj.GetComponent<SlotMenuInfoBar>();
			else
				return null;
		}
	}
}
