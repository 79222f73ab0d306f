/*
 * Holds the state of one running sprite animation: target object and renderer, frame, step, time,
 * loop mode and a removed flag.
 */
using UnityEngine;

namespace UnitySlots
{
	internal class AnimationCoroutineParameter
	{
		public GameObject		obj;
		public SpriteRenderer	spriteRenderer;

		public int			frame;

		public AnimationLoop	Loop;

		public int				step	= 1;

		public bool				removed;

		public float			time;

		public override string ToString()
		{
			// Reads obj.name, so obj must be set before this is logged.
			return string.Format("[Object = {0}, Current Frame =  {1}, Current Time = {2}, Loop = {3}, Step = {4}]",obj.name,frame,time,Loop, step);
		}
	}
}
