/*
 * Drives the cat through three animator bools, Idle, Idle2 and Sleep. Each Play method sets its
 * own bool and clears the other two, and event callbacks clear a bool when its clip ends. Update
 * replays Idle every 7 seconds of wall-clock time, and wins play Idle2.
 */
using UnityEngine;
using Slots.Scripts.UI;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Keks
{
	public class Cat_Animation_Logic : CharacterAnimator
	{
		public Animator CatAnimator;
		System.DateTime lastRoll;
	
		// Use this for initialization
		void Start () {
			lastRoll = System.DateTime.Now;
		}
	
		// Update is called once per frame
		void Update () {
			// This uses DateTime.Now rather than game time, so pausing or time scaling does not
			// delay the roll.
			if ((System.DateTime.Now - lastRoll).TotalSeconds >= 7)
			{
				Play_Animation_Idle();
				lastRoll = System.DateTime.Now;
			}
		}
	
		void Play_Animation_Idle() {
			CatAnimator.SetBool ("Idle", true);
		
			Stop_Animation_Idle_2();
			Stop_Animation_Sleep();
		}
	
		public void Play_Animation_Idle_2() {
			CatAnimator.SetBool ("Idle2", true);
		
			Stop_Animation_Idle();
			Stop_Animation_Sleep();
		}
	
		public void Play_Animation_Sleep() {
			CatAnimator.SetBool ("Sleep", true);
		
			Stop_Animation_Idle();
			Stop_Animation_Idle_2();
		}
	
		public void Stop_Animation_Idle() {
			CatAnimator.SetBool ("Idle", false);
		}
	
		public void Stop_Animation_Idle_2() {
			CatAnimator.SetBool ("Idle2", false);
		}
	
		public void Stop_Animation_Sleep() {
			CatAnimator.SetBool("Sleep", false);
		}
	
		public void WinMessage () {
			Play_Animation_Idle_2 ();
		}
	
		public void SpinMessage () {
			// 0–32 plays Idle, 33–65 Idle2 and 66–99 Sleep; the upper bound 100 is excluded, so
			// each animation gets 33 values.
			int whichAnimationIdle = Random.Range(0, 100);
		
			if (whichAnimationIdle >=0 && whichAnimationIdle < 33) {
				Play_Animation_Idle();
			}else if (whichAnimationIdle >=33 && whichAnimationIdle < 66) {
				Play_Animation_Idle_2();
			}else if (whichAnimationIdle >= 66 && whichAnimationIdle <= 100) {
				Play_Animation_Sleep ();
			}
		}
	
		public override void RiskWinAnimate()
		{
		
		}
	
		public override void RiskLoseAnimate()
		{
		
		}
	
		public override void ResetState()
		{

		}
	
		public override void RiskWinForward()
		{
			
		}
	}
}
