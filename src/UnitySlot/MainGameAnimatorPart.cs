/*
 * Drives one sprite animator with random picks from lists of sequences. It subscribes to the
 * parent MainGameAnimator's risk and reset events and to its SpriteAnimator's completion event,
 * and unsubscribes in OnDestroy. Each finished clip chooses the next one: an idle action once the
 * countdown has run out, otherwise a plain idle clip. This is also how risk clips return to the
 * idle loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnitySlot
{
[System.Serializable]
public class AnimationSequence
{
	public bool PingPong;
	public List<Sprite> Sprites = new List<Sprite>();
}

public class MainGameAnimatorPart : MonoBehaviour
{
	MainGameAnimator MainGameAnimator;
	SpriteAnimator SpriteAnimator;

	public float MinIdleActionTime = 6f;
	public float MaxIdleActionTime = 8f;

	/// <summary>
	/// Starts at zero, so the first finished clip is followed by an idle action.
	/// </summary>
	float IdleActionCoundown = 0f;

	public List<AnimationSequence> Idle = new List<AnimationSequence>();
	public List<AnimationSequence> IdleAction = new List<AnimationSequence>();

	public List<AnimationSequence> RiskWin = new List<AnimationSequence>();
	public List<AnimationSequence> RiskLoose = new List<AnimationSequence>();
	public List<AnimationSequence> ResetState = new List<AnimationSequence>();

	void Awake()
	{
		MainGameAnimator = gameObject.GetComponentInParent<MainGameAnimator>();

		MainGameAnimator.EventResetState += PlayResetState;
		MainGameAnimator.EventRiskLoose += PlayRiskLose;
		MainGameAnimator.EventRiskWin += PlayRiskWin;
		MainGameAnimator.EventRiskWinForward += PlayRiskWinForward;

		SpriteAnimator = GetComponent<SpriteAnimator>();

		SpriteAnimator.EventAnimationComplete += OnAnimationComplete;
	}

	void OnDestroy()
	{
		MainGameAnimator.EventResetState -= PlayResetState;
		MainGameAnimator.EventRiskLoose -= PlayRiskLose;
		MainGameAnimator.EventRiskWin -= PlayRiskWin;
		MainGameAnimator.EventRiskWinForward -= PlayRiskWinForward;

		SpriteAnimator.EventAnimationComplete -= OnAnimationComplete;
	}

	void Start()
	{
		PlayIdle();
	}

	void Update()
	{
		IdleActionCoundown -= Time.deltaTime;
	}

	void OnAnimationComplete()
	{
		if (IdleActionCoundown <= 0f)
		{
			PlayIdleAction();
			// Adds SpriteAnimator.AnimationLength, read after the action has started, to a random
			// wait; a random value of 7 and a length of 2 give 9 seconds.
			IdleActionCoundown = UnityEngine.Random.Range(MinIdleActionTime, MaxIdleActionTime) + SpriteAnimator.AnimationLength;
		}
		else
		{
			PlayIdle();
		}
	}

	private void SelectAnimationAndPlay(List<AnimationSequence> listOfSeq)
	{
		// The integer Random.Range excludes its upper bound, so every sequence can be picked;
		// callers check that the list is non-empty first.
		AnimationSequence targetSec = listOfSeq[UnityEngine.Random.Range(0, listOfSeq.Count)];
		SpriteAnimator.Play(targetSec.Sprites, targetSec.PingPong, false);
	}

	private void PlayIdle()
	{
		if (Idle.Count > 0)
		{
			SelectAnimationAndPlay(Idle);
		}
	}

	private void PlayIdleAction()
	{
		if (IdleAction.Count > 0)
		{
			SelectAnimationAndPlay(IdleAction);
		}
		else
		{
			PlayIdle();
		}
	}

	private void PlayRiskWin()
	{
		if (RiskWin.Count > 0)
		{
			SelectAnimationAndPlay(RiskWin);
		}
	}

	private void PlayRiskLose()
	{
		if (RiskLoose.Count > 0)
		{
			SelectAnimationAndPlay(RiskLoose);
		}
	}

	private void PlayResetState()
	{
		if (ResetState.Count > 0)
		{
			SelectAnimationAndPlay(ResetState);
		}
	}

	private void PlayRiskWinForward()
	{
		// The forward event reuses the RiskWin sequences.
		if (RiskWin.Count > 0)
		{
			SelectAnimationAndPlay(RiskWin);
		}
	}
}
}
