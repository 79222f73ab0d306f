using UnityEngine;

public class OnSlotLoaded : MonoBehaviour
{
	void Awake()
	{	
		// -1 is SleepTimeout.NeverSleep, which keeps the screen on.
		Screen.sleepTimeout = -1;

		GameObject gameContainer = GameObject.FindGameObjectWithTag("SlotMenuGameContainer");
		if (gameContainer != null) 
		{
	      	Transform transform = gameObject.transform;

			  // Without the container, the slot stays where it was loaded.
			  transform.parent = gameContainer.transform;
			  transform.localPosition = Vector3.zero;
			  transform.localRotation = Quaternion.identity;
			  transform.localScale = new Vector3(101f, 101f, 100f);
		}
 	}
}
