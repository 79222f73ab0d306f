/*
 * Base for bonus games. Init disables the colliders, BonusIsOver checks the shared bonus state,
 * and RequestGameStep wraps a server request so that success hands the current bonus state to the
 * caller.
 */
using System;
using UnityEngine;

namespace UnitySlot
{
	public class BonusGameBase : MonoBehaviour, IBonusGame
	{
		[SerializeField]
		protected Collider[] colliders;

		[SerializeField]
		public string	name = String.Empty;

		public virtual void Init ()
		{
			SetEnableColliders(false);
		}

		protected virtual bool BonusIsOver(bool secondStage = false)
		{
			if(!secondStage){
				// The first stage ends only with no score, no lives and no door game pending; the
				// second stage ends on a zero score alone.
				return GameState.BonusGame.Score == 0 && GameState.BonusGame.Lives == 0 && !GameState.BonusGame.StartDoorGame;
			}else{
				return GameState.BonusGame.Score == 0;
			}
		}

		protected delegate void RequestDelegate(Action OnResponse, Action OnErrorResponse);
		protected void RequestGameStep(RequestDelegate requestFunc, Action<BonusGameState> OnResponse, 
		                               Action OnErrorResponse)
		{
			requestFunc(() => 
			            {
				OnResponse(GameState.BonusGame);
			}, 
			            () =>
			            {
				OnErrorResponse();
			}
			            );
		}

		protected void SetEnableColliders(bool enable)
		{
			for(int i = 0; i<colliders.Length; i++)
			{
				// Empty slots in the collider array are skipped.
				if(colliders[i] != null)
					colliders[i].enabled = enable;
			}
		}
	}
}
