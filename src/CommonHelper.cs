/*
 * Finds the slot controller and the slot-menu info bar by scene tag on every access, with no
 * caching, and returns null when no object carries the tag.
 */
using UnityEngine;

public static class CommonHelper
{
	public static SlotController SlotController
	{
		get
		{
			var gameContainer = GameObject.FindGameObjectWithTag("SlotMenuGameContainer");
			if(gameContainer != null)
				return gameContainer.GetComponent<SlotController>();
			else
				return null;
		}
	}

	public static SlotMenuInfoBar SlotMenuInfoBar
	{
		get
		{
			var infoBar = GameObject.FindGameObjectWithTag("InfoBarSlotMenu");
			if(infoBar != null)
				return infoBar.GetComponent<SlotMenuInfoBar>();
			else
				return null;
		}
	}
}
