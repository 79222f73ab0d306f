/*
 * Drives the granny through three animator bools, Platok, Sleep and Finger, plus an eye object
 * used as her idle state. Each Play method sets its bool, hides the eyes and clears the other two
 * bools, and the Finished methods clear one bool when its clip ends. Update shows the eyes again
 * every 2 seconds of wall-clock time. Enabling, disabling and resetting all clear every bool.
 */
using UnityEngine;
using Slots.Scripts.UI;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Keks
{
	public class Granny_Animation_Logic : CharacterAnimator
	{
		public GameObject GrannyEyes;
		
		public Animator GrannyAnimator;
		
		System.DateTime lastRoll;
		
		void OnEnable()
		{
			// Enable and disable both clear every bool and hide the eyes, so the object never
			// resumes mid-animation.
			LogUtil.D(this, "OnEnable");
			
			Stop_Animation_Idle();
			Sleep_Finished();
			Finger_Finished();
			Platok_Finished();
		}
		
		void OnDisable()
		{
			LogUtil.D(this, "OnDisable");
			
			Stop_Animation_Idle();
			Sleep_Finished();
			Finger_Finished();
			Platok_Finished();
		}
	
		// Use this for initialization
		void Start () {
			lastRoll = System.DateTime.Now;
		}
	
		// Update is called once per frame
		void Update () {
			if ((System.DateTime.Now - lastRoll).TotalSeconds >= 2)
			{
				lastRoll = System.DateTime.Now;
				Play_Animation_Idle();
			}
		}
		
		public void WinMessage () {
			// Each roll from 0 to 99 plays one of the three animations.
			int whichAnimationSelect = Random.Range(0, 100);
		
			// The bounds differ from the cat's: 0–33 plays Finger (34 values), 34–66 Platok and
			// 67–99 Sleep (33 each).
			if (whichAnimationSelect >= 0 && whichAnimationSelect <= 33) {
				Play_Animation_Finger();
			}else if (whichAnimationSelect > 33 && whichAnimationSelect <= 66) {
				Play_Animation_Platok();
			}else if (whichAnimationSelect > 66 && whichAnimationSelect <= 100) {
				Play_Animation_Sleep();
			}
		}
	
		public override void RiskWinAnimate()
		{
			Play_Animation_Finger();
		}
	
		public override void RiskLoseAnimate()
		{
			Play_Animation_Platok();
		}
	
		public override void ResetState()
		{
			// Unlike OnEnable, reset shows the eyes immediately.
			Play_Animation_Idle();
			Sleep_Finished();
			Finger_Finished();
			Platok_Finished();
		}
	
		public override void RiskWinForward()
		{
			Play_Animation_Finger();
		}
	
		public void Play_Animation_Platok() {
			GrannyAnimator.SetBool("Platok", true);
		
			Stop_Animation_Idle();
			Sleep_Finished();
			Finger_Finished();
		}
	
		public void Play_Animation_Sleep() {
			GrannyAnimator.SetBool("Sleep", true);
		
			Stop_Animation_Idle();
			Platok_Finished ();
			Finger_Finished();
		}
	
		public void Play_Animation_Finger() {
			GrannyAnimator.SetBool("Finger", true);
		
			Stop_Animation_Idle ();
			Platok_Finished ();
			Sleep_Finished();
		}
	
		public void Play_Animation_Idle() {
			// Idle has no animator bool and only toggles the eye object, which Stop_Animation_Idle
			// hides again; every Play method and OnEnable/OnDisable call it.
			GrannyEyes.SetActive(true);
		}
	
		void Stop_Animation_Idle() {
			GrannyEyes.SetActive(false);
		}
	
		public void Platok_Finished () {
			GrannyAnimator.SetBool("Platok", false);
		}
	
		public void Sleep_Finished () {
			GrannyAnimator.SetBool("Sleep", false);
		}
	
		public void Finger_Finished () {
			GrannyAnimator.SetBool("Finger", false);
		}
	}
}
