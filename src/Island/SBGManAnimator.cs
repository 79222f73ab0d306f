/*
 * Drives the bonus character's sprite animations. While idle, it plays a random idle action
 * whenever a countdown runs out. PlayWin or PlayFail ends idling and starts a chain in which each
 * part, once SpriteAnimator reports it finished, starts the next part and swaps the meat and
 * shadow objects. The last win or fail part calls SuperBonusGame.CompleteGame after a delay, which
 * returns to the main game. Enabling the object resets idling and the props for a new round.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnitySlot;

namespace Island
{
	//======================================================================
	public class SBGManAnimator : MonoBehaviour
	{
		public AnimationSequence	FailPart01Animation;
		public AnimationSequence	FailPart02Animation;
		public AnimationSequence	FailPart03Animation;
		public AnimationSequence	FailPart04Animation;
		public AnimationSequence	WinPart01Animation;
		public AnimationSequence	WinPart02Animation;

		public float				MinIdleActionTime			= 6f;
		public float				MaxIdleActionTime			= 8f;

		public List<AnimationSequence>	IdleActionAnimations	= new List<AnimationSequence>();

		public GameObject			Meat;
		public GameObject			BigShadow;
		public GameObject			SmallShadow;

		//======================================================================
		private Action					AnimationCompleteCallback;

		private SpriteAnimator			SpriteAnimator;

		private bool					IsIdle	= true;

		/// <summary>
		/// Marks which chain part is playing; OnAnimationComplete compares against it to choose the
		/// next part.
		/// </summary>
		private AnimationSequence		CurrentAnimation;

		/// <summary>
		/// Seconds until the next idle action; it only counts down while the character is idle.
		/// </summary>
		private float					IdleActionCoundown;
		//======================================================================
		private SuperBonusGame			SuperBonusGame;

		//======================================================================
		private void Awake()
		{
			SuperBonusGame	= GetComponentInParent<SuperBonusGame>();


			SpriteAnimator	= GetComponent<SpriteAnimator>();
			SpriteAnimator.EventAnimationComplete	+= OnAnimationComplete;

			// The first idle action comes at the midpoint of the range, 7 s with the default
			// bounds of 6 and 8.
			IdleActionCoundown	= ((MinIdleActionTime + MaxIdleActionTime) * 0.5f);
		}


		//======================================================================
		private void OnDestroy()
		{
			SpriteAnimator.EventAnimationComplete	-= OnAnimationComplete;
		}

		//======================================================================
		private void OnEnable()
		{
			IsIdle	= true;
			// A later round starts with no ending part, so an idle action finishing ends nothing.
			CurrentAnimation	= null;
			// A round starts with the meat and big shadow visible and the small shadow hidden.
			if(Meat != null) Meat.SetActive(true);
			if(BigShadow != null) BigShadow.SetActive(true);
			if(SmallShadow != null) SmallShadow.SetActive(false);
		}

		//======================================================================
		private void OnDisable()
		{
			IsIdle	= true;
			if(Meat != null) Meat.SetActive(true);
			// On disable the big shadow is hidden as well.
			if(BigShadow != null) BigShadow.SetActive(false);
			if(SmallShadow != null) SmallShadow.SetActive(false);
		}

		//======================================================================
		private void Update()
		{
			// Once a win or fail starts, IsIdle stays false until the object is enabled again, so
			// no idle action interrupts the chain.
			if(IdleActionCoundown > 0f && IsIdle)
			{
				IdleActionCoundown	-= Time.deltaTime;
				if(IdleActionCoundown <= 0f)
				{
					PlayIdleAction();

					// The next wait is a random 6–8 s by default plus the length of the action
					// just started, so the pause is measured from the action's end.
					IdleActionCoundown	= UnityEngine.Random.Range(MinIdleActionTime, MaxIdleActionTime) + SpriteAnimator.AnimationLength;
				}
			}
		}


		//======================================================================
		private void OnAnimationComplete()
		{
			// Each branch that continues the chain sets CurrentAnimation before calling Play, so
			// the next completion selects the following part.
			if(CurrentAnimation == FailPart01Animation)
			{
				Meat.SetActive(false);
				BigShadow.SetActive(true);
				SmallShadow.SetActive(false);
				CurrentAnimation	= FailPart02Animation;
				SpriteAnimator.Play(CurrentAnimation.Sprites, CurrentAnimation.PingPong, false);
			}
			else if(CurrentAnimation == FailPart02Animation)
			{
				Meat.SetActive(false);
				BigShadow.SetActive(false);
				SmallShadow.SetActive(false);
				CurrentAnimation	= FailPart03Animation;
				SpriteAnimator.Play(CurrentAnimation.Sprites, CurrentAnimation.PingPong, false);
			}
			else if(CurrentAnimation == FailPart03Animation)
			{
				Meat.SetActive(false);
				BigShadow.SetActive(false);
				SmallShadow.SetActive(true);
				CurrentAnimation	= FailPart04Animation;
				SpriteAnimator.Play(CurrentAnimation.Sprites, CurrentAnimation.PingPong, false);
			}
			else if(CurrentAnimation == FailPart04Animation)
			{
				LogUtil.D(this, "FailPart04Animation");

				// The fail chain ends one second after its fourth part; the win chain below waits
				// three seconds.
				Invoke("CompleteGame", 1f);
			}
			else if(CurrentAnimation == WinPart01Animation)
			{
				Meat.SetActive(false);
				BigShadow.SetActive(true);
				SmallShadow.SetActive(false);
				CurrentAnimation	= WinPart02Animation;
				SpriteAnimator.Play(CurrentAnimation.Sprites, CurrentAnimation.PingPong, false);
			}
			else if(CurrentAnimation == WinPart02Animation)
			{
				LogUtil.D(this, "WinPart02Animation");

				Invoke("CompleteGame", 3f);
			}
		}

		//======================================================================
		private void CompleteGame()
		{
			SuperBonusGame.CompleteGame();
		}

		//======================================================================
		private void SelectAnimationAndPlay(List<AnimationSequence> listOfSeq)
		{
			// The integer Random.Range excludes its upper bound, so any index from 0 to Count - 1
			// can be chosen.
			AnimationSequence	newSeq	= listOfSeq[UnityEngine.Random.Range(0, listOfSeq.Count)];
			SpriteAnimator.Play(newSeq.Sprites, newSeq.PingPong, false);
		}

		//======================================================================
		private void PlayIdleAction()
		{
			// An empty list skips the action, but Update still restarts the countdown.
			if(IdleActionAnimations.Count > 0)
			{
				SelectAnimationAndPlay(IdleActionAnimations);
			}
		}

		//======================================================================
		public void PlayWin()
		{
			// Stops the idle countdown so no idle action replaces the win chain.
			IsIdle				= false;
			CurrentAnimation	= WinPart01Animation;
			SpriteAnimator.Play(CurrentAnimation.Sprites, CurrentAnimation.PingPong, false);
		}

		//======================================================================
		public void PlayFail()
		{
			IsIdle				= false;
			CurrentAnimation	= FailPart01Animation;
			SpriteAnimator.Play(CurrentAnimation.Sprites, CurrentAnimation.PingPong, false);
		}
	}
}
