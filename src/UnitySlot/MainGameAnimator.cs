/*
 * Broadcasts risk-game animation events to listeners such as the animator parts below it; each
 * trigger is ignored while this object is inactive in the hierarchy.
 */
using System;
using UnityEngine;

namespace UnitySlot
{
public class MainGameAnimator : MonoBehaviour
{
	private GameMessageHandler GameMessageHandler;

	/// <summary>
	/// Each event starts with an empty handler, so raising it needs no null check.
	/// </summary>
	public event Action EventRiskWin = () => { };
	public event Action EventRiskLoose = () => { };
	public event Action EventResetState = () => { };
	public event Action EventRiskWinForward = () => { };

	void Awake()
	{
		GameMessageHandler = GetComponentInParent<GameMessageHandler>();
	}

	void OnDestroy()
	{
	}

	public void RiskWinAnimate()
	{
		if (!gameObject.activeInHierarchy) { return; }

		EventRiskWin();
	}

	public void RiskLoseAnimate()
	{
		if (!gameObject.activeInHierarchy) { return; }

		EventRiskLoose();
	}

	public void ResetState()
	{
		if (!gameObject.activeInHierarchy) { return; }

		EventResetState();
	}

	public void RiskWinForward()
	{
		if (!gameObject.activeInHierarchy) { return; }

		EventRiskWinForward();
	}
}
}
