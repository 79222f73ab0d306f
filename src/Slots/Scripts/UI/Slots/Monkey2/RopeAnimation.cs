/*
 * Swings the object about its z axis along a sine, at sin(time * speed) * rotateInterval degrees,
 * so a speed of 1 gives a period of about 6.3 s.
 */
using UnityEngine;

namespace Slots.Scripts.UI.Slots.Monkey2
{
	public class RopeAnimation : MonoBehaviour
	{
		[SerializeField]
		private float rotateInterval = 2.0f;

		[SerializeField]
		private float speed = 1.0f;

		private void FixedUpdate()
		{
			float angleOffset = Mathf.Sin(Time.time * speed) * rotateInterval;
			
			var rot = new Quaternion();
		    rot.eulerAngles = new Vector3(0, 0, angleOffset);

		    transform.localRotation = rot;
		}
	}
}
