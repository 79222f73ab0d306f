/*
 * On awake, stops the screen from sleeping. If a SlotMenuGameContainer-tagged object exists, it
 * reparents this object under it with zero local position and rotation and scale 101, 101, 100.
 */
using UnityEngine;

public class OnSlotLoaded : MonoBehaviour
{
	void Awake()
	{	
		// Keeps the screen on.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		GameObject gameContainer = GameObject.FindGameObjectWithTag("SlotMenuGameContainer");
		if (gameContainer != null) 
		{
	      	Transform transform = gameObject.transform;

			  transform.parent = gameContainer.transform;
			  transform.localPosition = Vector3.zero;
			  transform.localRotation = Quaternion.identity;
			  transform.localScale = new Vector3(101f, 101f, 100f);
		}
 	}
}
