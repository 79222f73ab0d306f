/*
 * Sets the integer "state" parameter of an Animator to a preset value on enable and on start, and
 * can switch to a follow-up state after a delay.
 */
using System.Collections;
using UnityEngine;
using UnitySlot;

namespace UnitySlot
{
	public class AniStateController : MonoBehaviour
	{
		[SerializeField] protected Animator	animator;
		[SerializeField] private int		initState;

		private int	curState;
		public int	CurState { get { return curState; } }

		protected virtual void OnEnable()
		{
			SetState(initState);
		}

		protected virtual void Start()
		{
			SetState(initState);
		}

		public void SetState(int state, int nextState = -1, float nextStateAfterTime = 0.5f)
		{
			StartCoroutine(_SetState(state, nextState, nextStateAfterTime));
		}

		private IEnumerator _SetState(int state, int nextState, float nextStateAfterTime = 0.5f)
		{
			if(animator != null)
				animator.SetInteger("state", state);

			// With a follow-up state, CurState keeps its old value until the delay ends and only
			// then records nextState; -1 means there is no follow-up.
			if(nextState != -1)
			{
				yield return new WaitForSeconds(nextStateAfterTime);
				if(animator != null)
					animator.SetInteger("state", nextState);
				curState	= nextState;
			}
			else
			{
				curState	= state;
			}
		}
	}
}
