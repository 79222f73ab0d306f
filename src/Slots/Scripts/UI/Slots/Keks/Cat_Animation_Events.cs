/*
 * Receives animation events on a child object and forwards each finished clip to the
 * Cat_Animation_Logic on the direct parent, which clears that animation's flag.
 */
using UnityEngine;
using Slots.Scripts.UI;

namespace Slots.Scripts.UI.Slots.Keks
{
	public class Cat_Animation_Events : MonoBehaviour {
		private Cat_Animation_Logic catLogic;
	
		// Use this for initialization
		void Awake () {
			catLogic = transform.parent.GetComponent<Cat_Animation_Logic>();
		}
	
		public void Idle_Finished() {
			catLogic.Stop_Animation_Idle();
		}
	
		public void Idle_2_Finished() {
			catLogic.Stop_Animation_Idle_2();
		}
	
		public void Sleep_Finished() {
			catLogic.Stop_Animation_Sleep();
		}
	}
}
