/*
 * Receives animation events on a child object and forwards the end of the Platok, Sleep and Finger
 * clips to the parent's Granny_Animation_Logic, which clears that clip's flag.
 */
using UnityEngine;
using Slots.Scripts.UI;

namespace Slots.Scripts.UI.Slots.Keks
{
	public class Granny_Animation_Events : MonoBehaviour {
		private Granny_Animation_Logic grannyLogic;
	
		// Use this for initialization
		void Awake () {
			grannyLogic = transform.parent.GetComponent<Granny_Animation_Logic>();
		}
	
		public void Platok_Finished () {
			grannyLogic.Platok_Finished();
		}
	
		public void Sleep_Finished () {
			grannyLogic.Sleep_Finished();
		}
	
		public void Finger_Finished () {
			grannyLogic.Finger_Finished ();
		}
	}
}
