/*
 * Steps a highlight around the child barrels as a ring and ends either on a cover break with a
 * colour trigger or on a lose state. SelectBarrel starts the steps as a coroutine and returns at
 * once with how long the caller should wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnitySlot;

namespace Pirate
{
	public class Barrels : MonoBehaviour
	{
		[SerializeField]
		private Animator cover;
		private Transform coverTransform;

		private List<Barrel> barrels;
		private int current;

		/// <summary>
		/// The highlight on the current barrel is cleared before the index goes back to 0.
		/// </summary>
		public void Reset()
		{
			Unselect();
			current = 0;
			foreach (var barrel in barrels)
			{
				barrel.full = false;
			}
		}

		void OnEnable()
		{
			Reset();
		}

		void Awake()
		{
			barrels = new List<Barrel>();
			// One Barrel is made per direct child, in hierarchy order; Awake runs before OnEnable,
			// so Reset finds the list filled.
			foreach (Transform barrel in transform)
			{
				barrels.Add(
					new Barrel()
					{
						position = barrel.localPosition,
						animator = barrel.GetComponent<Animator>()
					});
			}
			this.coverTransform = cover.transform;
		}

		private void Unselect()
		{
			barrels[current].animator.SetBool("Selected", false);
		}

		private void Select()
		{
			this.barrels[this.current].animator.SetBool("Selected", true);
		}

		public float SelectBarrel(int step, string rewardColor = "")
		{
			StartCoroutine(SelectBarrels(step, rewardColor));
			// The coroutine takes 0.5 s plus 0.5 s per step, and the returned time adds 1 s more;
			// for example, 4 steps returns 3.5 s.
			return step * 0.5f + 1.5f;
		}

		private IEnumerator SelectBarrels(int step, string rewardColor = "")
		{
			yield return new WaitForSeconds(0.5f);
			for (int i = 0; i < step; ++i)
			{
				Unselect();
				current++;
				// Wraps around the ring: with 6 barrels, 4 steps from index 4 end on index 2.
				current %= barrels.Count;
				Select();
				SoundManager.Instance.Play("bonus:barrel:select:" + (i + 1));
				yield return new WaitForSeconds(0.5f);
			}
			// An empty colour means no reward.
			if (rewardColor != string.Empty)
			{
				coverTransform.localPosition = barrels[current].position;
				SoundManager.Instance.Play("bonus:barrel:win");
				cover.SetTrigger("Break");
				barrels[current].animator.SetTrigger(rewardColor);
			}
			else
			{
				SoundManager.Instance.Play("bonus:barrel:lose");
				barrels[current].animator.SetBool("BonusEnd", true);
			}
		}

		private class Barrel
		{
			public Vector3 position;
			public Animator animator;

			public bool full;
		}
	}
}
