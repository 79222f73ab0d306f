/*
 * Runs a two-stage bonus round. In stage 0 the player pulls ropes. Each press disables input,
 * records the choice and sends that stage's request; the response adds the score to the totals and
 * starts a coroutine that animates the outcome. SetupForWaiting then re-enables input for unopened
 * ropes or, after every rope is opened, switches to stage 1, where a left or right place is picked
 * and OpenPlace plays it. BonusGameEnded closes the round after a losing rope, after the place
 * pick, or on a failed request. Init must run first to reset the shared stage, counters and
 * selections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Monkey2
{
	public class BonusGame : BonusGameBase
	{
		#region Inspector variables
		[SerializeField]
		private GameObject[] bonusStages;
		/// <summary>
		/// 0 for the rope stage, 1 for the place stage; only SetupForWaiting moves it from 0 to 1.
		/// </summary>
		private int currentStage = 0;

		[SerializeField]
		private Transform monkeysRoot;
		[SerializeField]
		private Animator[] monkeys;
		/// <summary>
		/// Index into monkeys; SetActualMonkey treats the array as a pair, showing one monkey and
		/// hiding the other.
		/// </summary>
		private int actualMonkey = 0;

		[SerializeField]
		private GameObject[] ropes;
		/// <summary>
		/// -1 until a rope is pressed; OnServerRequestResponse passes it to OpenRope.
		/// </summary>
		private int selectedRope = -1;
		[SerializeField]
		private Transform[] monkeyPos;
		[SerializeField]
		private SpriteNumber[] ropePrizes;
		[SerializeField]
		private SpriteRenderer fallingStuff;
		[SerializeField]
		private Sprite[] fallingStuffSprites;

		[SerializeField]
		private GameObject dareTitle;

		/// <summary>
		/// Marks ropes already pulled in stage 0; SetupForWaiting keeps their colliders off.
		/// </summary>
		private bool[] openedRopes;
		private float timer;
		private int openedRopesCounter = 0;

		/// <summary>
		/// -1 while stage 1 waits for a pick; FixedUpdate plays idle animations only in that case.
		/// </summary>
		private int selectedPlace = -1;

		[SerializeField]
		private Animator[] idols;
		[SerializeField]
		private Animator monkey2;
		[SerializeField]
		private SpriteNumber stage2prize;
		/// <summary>
		/// winTotal starts from the info bar win, and both totals grow by each server score.
		/// </summary>
		private ulong winTotal;
		private ulong winCurrent;

		/// <summary>
		/// Seconds accumulated toward the next idle monkey animation in stage 1.
		/// </summary>
		private float stage2MonkeyFunAniTimer;
		#endregion

		#region Public methods

		public override void Init()
		{
			base.Init();
			openedRopesCounter = 0;
			selectedRope = -1;
			selectedPlace = -1;

			bonusStages[0].SetActive(true);
			bonusStages[1].SetActive(false);

			openedRopes = new bool[monkeyPos.Length];
			for (int i = 0; i < openedRopes.Length; ++i)
			{
				openedRopes[i] = false;
			}

			for (int i = 0; i < ropes.Length; ++i)
			{
				ropes[i].SetActive(true);
			}

			for (int i = 0; i < ropePrizes.Length; ++i)
			{
				ropePrizes[i].gameObject.SetActive(false);
			}
			selectedRope = -1;


			for (int i = 0; i < ropePrizes.Length; ++i)
			{
				ropePrizes[i].gameObject.SetActive(false);
			}
			stage2prize.gameObject.SetActive(false);
			dareTitle.SetActive(true);

			currentStage = 0;
			// Seeds the running total with the win already shown before the bonus.
			winTotal = CommonHelper.SlotMenuInfoBar.Win;
			winCurrent = 0;

			// monkeyPos[0] is the starting spot; rope i uses monkeyPos[i + 1], as in OpenRope and
			// SetStuffPos.
			SetMonkeyPos(0);
			SetActualMonkey(1);
			SetupForWaiting();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Plays one rope outcome from the bonus state the server response has already set. A
		/// positive Score drops a banana and the same monkey carries on. No score, with lives left
		/// or a door game pending, plays the hit (state 3) and switches to monkey 0. Any other
		/// result plays the hit, counts the prizes into the win and ends the bonus.
		/// </summary>
		IEnumerator OpenRope(int selRope)
		{

			SetMonkeyPos(selRope + 1);

			ropes[selRope].SetActive(false);
			GetActualMonkey().SetInteger("state", 1);

			yield return new WaitForSeconds(0.5f);

			GetActualMonkey().SetInteger("state", 0);
			bool bananaDropped = GameState.BonusGame.Score > 0.0;
			bool flagStartMonkeyAni = false;
			bool useHat = (!bananaDropped && (GameState.BonusGame.Lives > 0 || GameState.BonusGame.StartDoorGame));


			SetStuffPos(selRope);
			fallingStuff.gameObject.SetActive(true);
			fallingStuff.sprite = fallingStuffSprites[bananaDropped ? 1 : 0];

			// The item falls 1.5 units per second until it has moved 1.2 units, about 0.8 s; after
			// 1.0 unit, about 0.67 s, a banana sets the monkey to state 2.
			float fallingK = 0.0f;
			while (fallingK > -1.2f)
			{
				float speed = Time.deltaTime * 1.5f;
				fallingK -= speed;
				fallingStuff.transform.Translate(0.0f, -speed, 0.0f);

				if (!flagStartMonkeyAni && fallingK < -1.0f)
				{
					flagStartMonkeyAni = true;
					if (bananaDropped)
					{
						GetActualMonkey().SetInteger("state", 2);
					}
				}
				yield return null;
			}

			GetActualMonkey().SetInteger("state", 0);
			fallingStuff.gameObject.SetActive(false);


			if (bananaDropped)
			{
				// After the last rope, the revealed prizes are counted into the win here, before
				// SetupForWaiting switches to stage 1.
				if (currentStage == 0 && openedRopesCounter == ropes.Length)
				{
					yield return new WaitForSeconds(1.0f);

					// A zero Coef keeps the prize number hidden.
					ropePrizes[selRope].Value = (ulong)GameState.BonusGame.Coef;
					ropePrizes[selRope].gameObject.SetActive(ropePrizes[selRope].Value != 0);
					SoundManager.Instance.Play("bonus:eat");

					yield return new WaitForSeconds(1.0f);
					yield return StartCoroutine(DecrementRopesScoreValue());
				}
				else
				{
					ropePrizes[selRope].Value = (ulong)GameState.BonusGame.Coef;
					ropePrizes[selRope].gameObject.SetActive(ropePrizes[selRope].Value != 0);
					SoundManager.Instance.Play("bonus:eat");
				}
				yield return new WaitForSeconds(2.0f);
				SetupForWaiting();
			}
			else if (useHat)
			{
				SoundManager.Instance.Play("bonus:hit");
				GetActualMonkey().SetInteger("state", 3);
				yield return new WaitForSeconds(0.5f);

				GetActualMonkey().SetInteger("state", 0);

				ropePrizes[selRope].Value = (ulong)GameState.BonusGame.Coef;
				ropePrizes[selRope].gameObject.SetActive(ropePrizes[selRope].Value != 0);
				// From here on GetActualMonkey returns monkey 0.
				SetActualMonkey(0);

				if (currentStage == 0 && openedRopesCounter == ropes.Length)
				{
					yield return new WaitForSeconds(1.0f);

					yield return StartCoroutine(DecrementRopesScoreValue());
					yield return new WaitForSeconds(0.5f);
				}

				SetupForWaiting();
			}
			else
			{
				SoundManager.Instance.Play("bonus:hit");
				GetActualMonkey().SetInteger("state", 3);
				yield return new WaitForSeconds(0.2f);

				GetActualMonkey().SetInteger("state", 0);

				ropePrizes[selRope].Value = (ulong)GameState.BonusGame.Coef;
				ropePrizes[selRope].gameObject.SetActive(ropePrizes[selRope].Value != 0);

				yield return new WaitForSeconds(1.0f);
				yield return StartCoroutine(DecrementRopesScoreValue());

				yield return new WaitForSeconds(0.5f);

				CommonHelper.SlotController.BonusGameEnded();
			}
		}

		/// <summary>
		/// Counts every visible non-zero rope prize down to zero, adding Bet times Lines to the
		/// info bar win for each unit. The delay spreads each prize over a fixed time: a coef of 5
		/// waits 1.7 / 5 = 0.34 s per step, 1.7 s in all, while a coef of 2 waits 0.7 / 2 = 0.35 s,
		/// 0.7 s in all.
		/// </summary>
		IEnumerator DecrementRopesScoreValue()
		{
			for (int i = 0; i < ropePrizes.Length; ++i)
			{
				ulong coef = ropePrizes[i].Value;

				if (ropePrizes[i].gameObject.activeSelf && coef > 0)
				{
					float time = ((coef > 3) ? 1.7f : 0.7f) / coef;
					while (ropePrizes[i].Value > 0)
					{
						ropePrizes[i].Value -= 1;
						SoundManager.Instance.Play("move:num:bns");
						CommonHelper.SlotMenuInfoBar.Win += (ulong)(GameState.CurrentGame.Bet * GameState.CurrentGame.Lines);
						yield return new WaitForSeconds(time);
					}
					yield return new WaitForSeconds(0.3f);
				}
			}

		}

		/// <summary>
		/// Plays the stage 1 pick. The monkey plays state 5 for the left place or 6 for the right,
		/// and the idol opens as lose (1) or win (2) according to BonusIsOver. On a win, the Coef
		/// is counted into the info bar win in steps of Bet times Lines.
		/// </summary>
		IEnumerator OpenPlace(int selPlace)
		{
			dareTitle.SetActive(false);
			bool bonusIsOver = BonusIsOver(true);

			monkey2.SetInteger("state", selPlace == 0 ? 5 : 6);
			yield return new WaitForSeconds(0.5f);
			monkey2.SetInteger("state", 0);

			yield return new WaitForSeconds(0.5f);

			idols[selPlace].SetInteger("state", bonusIsOver ? 1 : 2);
			SoundManager.Instance.Play(bonusIsOver ? "bonus:door:lose" : "bonus:door:win");

			yield return new WaitForSeconds(2.0f);

			int monkeyAniIndex = bonusIsOver ? 3 : 7;
			monkey2.SetInteger("state", monkeyAniIndex);

			if (!bonusIsOver)
			{
				stage2prize.gameObject.SetActive(true);
				stage2prize.Value = (ulong)GameState.BonusGame.Coef;

				yield return new WaitForSeconds(1.0f);


				ulong coef = stage2prize.Value;

				while (stage2prize.Value > 0)
				{
					stage2prize.Value -= 1;
					SoundManager.Instance.Play("move:num:bns");
					CommonHelper.SlotMenuInfoBar.Win += (ulong)(GameState.CurrentGame.Bet * GameState.CurrentGame.Lines);
					// The 3.0 / coef delay makes the count last about 3 s whatever its size; coef
					// 6 waits 0.5 s per step. A zero Coef never enters the loop, so this division
					// does not run.
					yield return new WaitForSeconds(3.0f / coef);
				}
			}
			yield return new WaitForSeconds(1.5f);
			CommonHelper.SlotController.BonusGameEnded();

		}

		/// <summary>
		/// While stage 1 waits for a pick, starts a short random monkey animation each time more
		/// than 3 s have accumulated.
		/// </summary>
		void FixedUpdate()
		{
			if (currentStage != 1 || selectedPlace != -1)
				return;

			stage2MonkeyFunAniTimer += Time.deltaTime;

			if (stage2MonkeyFunAniTimer > 3.0f)
			{
				StartCoroutine(StartStage2MonkeyAni());
				stage2MonkeyFunAniTimer = 0.0f;
			}
		}

		IEnumerator StartStage2MonkeyAni()
		{
			monkey2.SetInteger("state", (UnityEngine.Random.Range(0, 100) < 50) ? 1 : 2);
			yield return new WaitForSeconds(0.5f);
			monkey2.SetInteger("state", 0);
		}

		void SetMonkeyPos(int index)
		{
			// Reparents the monkey group under the chosen spot and centres it there.
			monkeysRoot.parent = monkeyPos[index].transform;
			monkeysRoot.transform.localPosition = Vector3.zero;
		}

		void SetStuffPos(int index)
		{
			// Places the falling item 4 units above the spot for rope index, which is
			// monkeyPos[index + 1].
			fallingStuff.transform.parent = monkeyPos[index + 1].transform;
			fallingStuff.transform.localPosition = new Vector3(0, 4, 0);
		}

		void OnServerRequestResponse(BonusGameState bonusGameState)
		{
			// Scores are truncated to whole units. currentStage still holds its value from the
			// press, so the coroutine for that stage is chosen.
			winTotal += (ulong)bonusGameState.Score;
			winCurrent += (ulong)bonusGameState.Score;
			if (currentStage == 0)
			{
				StartCoroutine(OpenRope(selectedRope));
			}
			else
			{
				StartCoroutine(OpenPlace(selectedPlace));
			}
		}

		void SendRequestToServer()
		{
			if (currentStage == 0)
			{
				// Rope and place stages use different requests; a failed request ends the bonus.
				RequestGameStep(ServerHelper.SafeBonusGameRequest, OnServerRequestResponse, () => { CommonHelper.SlotController.BonusGameEnded(); });
			}
			else
			{
				RequestGameStep(ServerHelper.DoorBonusGameRequest, OnServerRequestResponse, () => { CommonHelper.SlotController.BonusGameEnded(); });
					
			}
		}

		void OnPressedRope(int rope)
		{
			// Colliders stay off until SetupForWaiting turns them back on.
			SetEnableColliders(false);

			selectedRope = rope;
			if (currentStage == 0)
			{
				// Only stage 0 counts ropes; when the counter reaches ropes.Length, the stage
				// switch happens.
				openedRopesCounter += 1;
				openedRopes[selectedRope] = true;
			}
			SendRequestToServer();
		}
		void OnPressedPlace(int place)
		{
			SetEnableColliders(false);

			selectedPlace = place;

			SendRequestToServer();
		}

		/// <summary>
		/// Index 0 is the left place and 1 the right, for both idols and monkey states.
		/// </summary>
		void OnPressedLeftPlace()
		{
			OnPressedPlace(0);
		}
		void OnPressedRightPlace()
		{
			OnPressedPlace(1);
		}

		/// <summary>
		/// Each rope button maps to a zero-based rope index.
		/// </summary>
		void OnPressedRope1()
		{
			OnPressedRope(0);
		}

		void OnPressedRope2()
		{
			OnPressedRope(1);
		}

		void OnPressedRope3()
		{
			OnPressedRope(2);
		}

		void OnPressedRope4()
		{
			OnPressedRope(3);
		}

		void OnPressedRope5()
		{
			OnPressedRope(4);
		}

		void SetupForWaiting()
		{
			fallingStuff.gameObject.SetActive(false);
			// The stage switch happens here, after the coroutine for the last rope has finished.
			if (currentStage == 0 && openedRopesCounter == ropes.Length)
			{
				currentStage = 1;
				bonusStages[0].SetActive(false);
				bonusStages[1].SetActive(true);
			}

			if (currentStage == 0)
			{
				// Colliders are matched to ropes by index. The loop stops at the shorter of the
				// two arrays, and pulled ropes stay disabled.
				for (int i = 0; i < colliders.Length && i < openedRopes.Length; ++i)
				{
					colliders[i].enabled = !openedRopes[i];
				}
				StartCoroutine(WaitInitMonkeyAni());
			}
			else
			{
				SetEnableColliders(true);
			}

		}

		/// <summary>
		/// Sets the monkey to state 4 for half a second, then back to 0.
		/// </summary>
		IEnumerator WaitInitMonkeyAni()
		{
			GetActualMonkey().SetInteger("state", 4);
			yield return new WaitForSeconds(0.5f);
			GetActualMonkey().SetInteger("state", 0);
		}

		Animator GetActualMonkey()
		{
			return monkeys[actualMonkey];
		}

		/// <summary>
		/// Works with exactly two monkeys: index 1 - monkey is the other one, which is hidden.
		/// </summary>
		void SetActualMonkey(int monkey)
		{
			actualMonkey = monkey;
			monkeys[actualMonkey].gameObject.SetActive(true);
			monkeys[1 - actualMonkey].gameObject.SetActive(false);
		}

		#endregion
	}
}
