/*
 * Destroys itself at once when an object tagged SlotMenuGameContainer exists; otherwise logs that
 * it runs in debug mode.
 */
using UnityEngine;

public class SlotDebugObject : MonoBehaviour
{
	void Awake()
	{
		var slotMenuGameContainer = GameObject.FindGameObjectWithTag("SlotMenuGameContainer");
		if (slotMenuGameContainer != null)
			DestroyImmediate(this.gameObject);
		else
			LogUtil.D("Running in debug mode. Object would be deleted when slot will be loaded into slotmenu.");
	}
}
