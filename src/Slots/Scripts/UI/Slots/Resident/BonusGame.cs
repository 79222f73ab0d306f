/*
 * Runs a two-stage bonus round: the player picks safes until every one is open, then picks one of
 * two doors. Each pick disables input, stores the choice and requests a step from the server. The
 * response adds the score to the totals and starts OpenSafe or OpenDoor for the current stage.
 * These coroutines play the animations and count prize coefficients into the info bar's win, one
 * Bet-times-Lines unit at a time. They then either return to SetupForWaiting for the next pick or
 * end the bonus through the slot controller. Init resets every visual and counter before a round.
 */
using System.Collections.Generic;
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Resident
{
	public class BonusGame : BonusGameBase
	{
		[SerializeField]
		private GameObject[] bonusStages;

		/// <summary>
		/// 0 while picking safes and 1 once every safe is open; it changes only in SetupForWaiting.
		/// </summary>
		private int currentStage;

		/// <summary>
		/// Index 0 or 1 into mans for the waiting figure; the figure at a safe sits at 2 plus this
		/// index.
		/// </summary>
		private int actualMan;

		/// <summary>
		/// Entries 0 and 1 are the waiting figures and entries 2 and 3 the figures placed at a
		/// safe; the code reads indices up to 3.
		/// </summary>
		[SerializeField]
		private Animator[] mans;

		[SerializeField]
		private Animator[] safes;

		[SerializeField]
		private Transform[] safeManPositions;

		[SerializeField]
		private Animator[] stuffInSafe;

		[SerializeField]
		private SpriteNumber[] safePrizes;

		/// <summary>
		/// Local positions of the safe prizes, captured on the first Init and used later to put
		/// back prizes that iTween raised.
		/// </summary>
		private List<Vector3> safePrizesStartPos;

		/// <summary>
		/// One flag per safe, parallel to safes, marking picks in stage 0; it decides which
		/// colliders stay enabled and which safes may blink.
		/// </summary>
		private bool[] openedSafes;

		private int selectedSafe = -1;

		private float timer;

		/// <summary>
		/// Counts picks in stage 0; reaching safes.Length triggers the final prize count and the
		/// switch to the door stage.
		/// </summary>
		private int openedSafesCounter;

		[SerializeField]
		private GameObject[] doors;

		[SerializeField]
		private Animator[] door_pers;

		[SerializeField]
		private Animator[] hearts;

		[SerializeField]
		private Animator man;

		[SerializeField]
		private Transform[] manPositions;

		/// <summary>
		/// Door local positions from the first Init, restored later because OpenDoor lifts the
		/// picked door by one unit.
		/// </summary>
		private List<Vector3> doorStartPos;

		[SerializeField]
		private GameObject[] doorWinTables;

		[SerializeField]
		private SpriteNumber[] doorWinPrizes;

		private int selectedDoor = -1;

		/// <summary>
		/// Starts at the info bar's win and grows by every server score; winCurrent holds only this
		/// round's scores.
		/// </summary>
		private ulong winTotal;

		private ulong winCurrent;

		public override void Init()
		{
			base.Init();
			SetActualMan(1);
			openedSafesCounter = 0;
			selectedDoor = -1;
			selectedSafe = -1;
			bonusStages[0].SetActive(true);
			bonusStages[1].SetActive(false);
			mans[actualMan].gameObject.SetActive(true);
			mans[1 - actualMan].gameObject.SetActive(false);
			// Figures from index 2 up belong at a safe and stay hidden until OpenSafe shows one.
			for (int i = 2; i < mans.Length; i++)
			{
				mans[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < safes.Length; i++)
			{
				safes[i].SetInteger("state", 0);
			}
			for (int i = 0; i < stuffInSafe.Length; i++)
			{
				stuffInSafe[i].gameObject.SetActive(true);
			}
			openedSafes = new bool[safes.Length];
			for (int i = 0; i < openedSafes.Length; i++)
			{
				openedSafes[i] = false;
			}
			for (int i = 0; i < safes.Length; i++)
			{
				safes[i].SetInteger("state", 0);
				safes[i].SetBool("lose", false);
			}
			selectedSafe = -1;
			for (int i = 0; i < safePrizes.Length; i++)
			{
				safePrizes[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < doors.Length; i++)
			{
				doors[i].SetActive(true);
			}
			State2SetManPosition(0);
			hearts[0].gameObject.SetActive(false);
			hearts[1].gameObject.SetActive(false);
			for (int i = 0; i < doorWinPrizes.Length; i++)
			{
				doorWinPrizes[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < doorWinTables.Length; i++)
			{
				doorWinTables[i].SetActive(false);
			}
			currentStage = 0;
			winTotal = CommonHelper.SlotMenuInfoBar.Win;
			winCurrent = 0uL;
			// The first call records where each prize sits; later calls move the prizes back
			// there.
			if (safePrizesStartPos == null)
			{
				safePrizesStartPos = new List<Vector3>();
				for (int i = 0; i < safePrizes.Length; i++)
				{
					Vector3 startPos = default(Vector3);
					startPos.x = safePrizes[i].transform.localPosition.x;
					startPos.y = safePrizes[i].transform.localPosition.y;
					startPos.z = safePrizes[i].transform.localPosition.z;
					safePrizesStartPos.Add(startPos);
				}
			}
			else
			{
				for (int i = 0; i < safePrizesStartPos.Count; i++)
				{
					safePrizes[i].transform.localPosition = safePrizesStartPos[i];
				}
			}
			if (doorStartPos == null)
			{
				doorStartPos = new List<Vector3>();
				for (int i = 0; i < doors.Length; i++)
				{
					Vector3 startPos = default(Vector3);
					startPos.x = doors[i].transform.localPosition.x;
					startPos.y = doors[i].transform.localPosition.y;
					startPos.z = doors[i].transform.localPosition.z;
					doorStartPos.Add(startPos);
				}
			}
			else
			{
				for (int i = 0; i < doorStartPos.Count; i++)
				{
					doors[i].transform.localPosition = doorStartPos[i];
				}
			}
			// Comes last, so the waiting animation and the enabled colliders match the freshly
			// reset state.
			SetupForWaiting();
		}

		private System.Collections.IEnumerator OpenSafe(int selSafe)
		{
			SoundManager.Instance.Play("bonus:opensafe");
			GetActualMan().gameObject.SetActive(false);
			GetActualMan2().gameObject.SetActive(true);
			GetActualMan2().SetInteger("state", 1);
			// Both safe figures go under the picked safe's anchor, so whichever one is current
			// later is already in place.
			GetActualMan2().transform.parent = safeManPositions[selectedSafe];
			GetActualMan2().transform.localPosition = Vector3.zero;
			GetActualMan2(true).transform.parent = safeManPositions[selectedSafe];
			GetActualMan2(true).transform.localPosition = Vector3.zero;
			// A zero score shows dynamite, which is put out when lives remain or the door game
			// starts next; a loss takes the first branch and ends the round.
			bool showDynamite = GameState.BonusGame.Score == 0.0;
			bool useFire = showDynamite && (GameState.BonusGame.Lives > 0 || GameState.BonusGame.StartDoorGame);
			bool lose = BonusIsOver(false);

			yield return new WaitForSeconds(0.5f);
			safes[selectedSafe].SetInteger("state", 2);
			if (lose)
			{
				stuffInSafe[selectedSafe].SetInteger("state", 1);
				safes[selectedSafe].SetBool("lose", true);
				yield return new WaitForSeconds(2.5f);

				GetActualMan2().SetInteger("state", 2);
				SoundManager.Instance.Play("bonus:explosion");
				yield return new WaitForSeconds(1f);
				stuffInSafe[selectedSafe].gameObject.SetActive(false);

				// On a loss, prizes already on display are still counted into the win before the
				// bonus ends.
				yield return StartCoroutine (OpenSafes ());
				yield return new WaitForSeconds (1f);

				CommonHelper.SlotController.BonusGameEnded();
			}
			else if (showDynamite && useFire)
			{
				stuffInSafe[selectedSafe].SetInteger("state", 1);
				yield return new WaitForSeconds(2f);

				GetActualMan2().SetInteger("state", 2);
				SoundManager.Instance.Play("bonus:usefireex");
				yield return new WaitForSeconds(0.5f);
				stuffInSafe[selectedSafe].SetInteger("state", 4);
				yield return new WaitForSeconds(1.2f);

				// After the extinguisher plays, the safe figure switches to index 0: mans[2]
				// shows, mans[3] hides, and waiting uses mans[0].
				SetActualMan(0);
				mans[2 + actualMan].gameObject.SetActive(true);
				mans[3 - actualMan].gameObject.SetActive(false);
				// Prizes are counted only after the last safe; SetupForWaiting then moves on to
				// the door stage.
				if (openedSafesCounter == safes.Length)
				{
					yield return StartCoroutine (OpenSafes ());
					yield return new WaitForSeconds (1f);
				}
				SetupForWaiting();
			}
			else
			{
				int[] stuff = new int[4] {0, 2, 3, 5};
				int rndStuff = stuff[Random.Range(0, stuff.Length)];
				stuffInSafe[selectedSafe].SetInteger("state", rndStuff);
				yield return new WaitForSeconds(2f);

				GetActualMan2().SetInteger("state", 3);
				SoundManager.Instance.Play("bonus:winprizeup");

				safePrizes[selectedSafe].gameObject.SetActive(true);
				// Shows the server coefficient, which OpenSafes later counts down into the win.
				safePrizes[selectedSafe].Value = (ulong)GameState.BonusGame.Coef;

				Vector3 toPos = safePrizes[selectedSafe].transform.position + new Vector3 (0f, 0.2f);
				iTween.MoveTo(safePrizes[selectedSafe].gameObject, iTween.Hash("y", toPos.y, "time", 1.0f, "easetype", iTween.EaseType.easeOutBounce));
				yield return new WaitForSeconds(1f);
				if (openedSafesCounter == safes.Length)
				{
					yield return StartCoroutine (OpenSafes());
					yield return new WaitForSeconds (1f);
				}
				SetupForWaiting();
			}
		}

		/// <summary>
		/// Counts down each visible prize with a positive value and adds Bet times Lines to the win
		/// for each unit. Each step takes 0.7 s divided by the value, or 1.7 s divided by it when
		/// the value is above 3. A value of 2 ticks every 0.35 s and a value of 5 every 0.34 s.
		/// </summary>
		private System.Collections.IEnumerator OpenSafes()
		{
			for (int i = 0; i < safePrizes.Length; i++)
			{
				ulong coef = safePrizes[i].Value;
				if (safePrizes[i].gameObject.activeSelf && coef > 0)
				{
					float time = ((coef > 3) ? 1.7f : 0.7f) / coef;
					while (safePrizes[i].Value > 0)
					{
						safePrizes[i].Value--;
						SoundManager.Instance.Play("move:num:bns");
						CommonHelper.SlotMenuInfoBar.Win += (ulong)(GameState.CurrentGame.Bet * GameState.CurrentGame.Lines);
						yield return new WaitForSeconds(time);
					}
					yield return new WaitForSeconds(0.3f);
				}
			}
		}

		private System.Collections.IEnumerator OpenDoor(int selDoor)
		{
			// Door 0 or 1 maps to man position 1 or 2; position 0 is the start spot set in Init.
			State2SetManPosition(1 + selDoor);
			man.SetInteger("state", 4);
			SoundManager.Instance.Play("bonus:stage2:enterpicode");
			yield return new WaitForSeconds(1.3f);

			// Read after the walk-in delay and before the door rises, because it picks the state
			// of the figure behind the door.
			bool bonusIsOver = BonusIsOver(true);

			door_pers[selDoor].SetInteger("state", bonusIsOver ? 3 : 1);
			Vector3 toPos = doors[selDoor].transform.position + new Vector3 (0f, 1f, 0f);
			iTween.MoveTo(doors[selDoor].gameObject, iTween.Hash("y", toPos.y, "time", 1.5f, "easetype", iTween.EaseType.linear));
			yield return new WaitForSeconds(1.5f);

			if (bonusIsOver)
			{
				door_pers[selDoor].SetInteger("state", 4);
				man.SetInteger("state", 2);
				SoundManager.Instance.Play("bonus:stage2:lose");
			}
			else
			{
				doorWinTables[selDoor].SetActive(true);
				doorWinPrizes[selDoor].gameObject.SetActive(true);
				doorWinPrizes[selDoor].Value = (ulong)GameState.BonusGame.Coef;
				yield return new WaitForSeconds(1f);

				ulong coef = doorWinPrizes[selDoor].Value;
				while (doorWinPrizes[selDoor].Value > 0)
				{
					doorWinPrizes[selDoor].Value--;
					SoundManager.Instance.Play("move:num:bns");
					CommonHelper.SlotMenuInfoBar.Win += (ulong)(GameState.CurrentGame.Bet * GameState.CurrentGame.Lines);
					// Waiting 2 s divided by the starting value keeps the whole count near 2 s;
					// for example, a value of 4 ticks every 0.5 s.
					yield return new WaitForSeconds(2f/coef);
				}

				SoundManager.Instance.Play("bonus:stage2:win");
				door_pers[selDoor].SetInteger("state", 2);
				man.SetInteger("state", 3);
				hearts[selDoor].gameObject.SetActive(true);
			}
			yield return new WaitForSeconds(4.5f);
			// The door stage allows a single pick, so both a win and a loss end the bonus here.
			CommonHelper.SlotController.BonusGameEnded();
		}

		/// <summary>
		/// Scores are added to the totals before any animation starts; currentStage decides which
		/// coroutine plays the result.
		/// </summary>
		private void OnServerRequestResponse(BonusGameState bonusGameState)
		{
			winTotal += (ulong)bonusGameState.Score;
			winCurrent += (ulong)bonusGameState.Score;
			if (currentStage == 0)
			{
				StartCoroutine(OpenSafe(selectedSafe));
			}
			else
			{
				StartCoroutine(OpenDoor(selectedDoor));
			}
		}

		private void SendRequestToServer()
		{
			if (currentStage == 0)
			{
				// If the step request fails, the bonus ends at once.
				RequestGameStep(ServerHelper.SafeBonusGameRequest, OnServerRequestResponse, delegate
				{
					CommonHelper.SlotController.BonusGameEnded(); 
				});
				return;
			}
			RequestGameStep(ServerHelper.DoorBonusGameRequest, OnServerRequestResponse, delegate
			{
				CommonHelper.SlotController.BonusGameEnded(); 
			});
		}

		private void OnPressedSafe(int safe)
		{
			// Input stays off while the request and its animation run; SetupForWaiting turns it
			// back on.
			SetEnableColliders(false);
			selectedSafe = safe;
			if (currentStage == 0)
			{
				// Counted before the server replies, so for the last safe OpenSafe already sees
				// the full count.
				openedSafesCounter++;
				openedSafes[selectedSafe] = true;
			}
			SendRequestToServer();
		}

		private void OnPressedDoor(int door)
		{
			SetEnableColliders(false);
			selectedDoor = door;
			SendRequestToServer();
		}

		private void OnPressedLeftDoor()
		{
			OnPressedDoor(0);
		}

		private void OnPressedRightDoor()
		{
			OnPressedDoor(1);
		}

		private void OnPressedSafe1()
		{
			OnPressedSafe(0);
		}

		private void OnPressedSafe2()
		{
			OnPressedSafe(1);
		}

		private void OnPressedSafe3()
		{
			OnPressedSafe(2);
		}

		private void OnPressedSafe4()
		{
			OnPressedSafe(3);
		}

		/// <summary>
		/// Shows the waiting figure in idle state 1 or 2 and switches to the door stage once every
		/// safe is open. It then re-enables input: in stage 0 only the unopened safes, matched to
		/// colliders by index, and in stage 1 all colliders.
		/// </summary>
		private void SetupForWaiting()
		{
			GetActualMan().gameObject.SetActive(true);
			GetActualMan2().gameObject.SetActive(false);
			GetActualMan().SetInteger("state", Random.Range(1, 3));

			if (currentStage == 0 && openedSafesCounter == safes.Length)
			{
				currentStage = 1;
				bonusStages[0].SetActive(false);
				bonusStages[1].SetActive(true);
				SoundManager.Instance.Play("bonus:allopen");
			}
			if (currentStage == 0)
			{
				for (int i = 0; i < colliders.Length && i < openedSafes.Length; i++)
				{
					colliders[i].enabled = !openedSafes[i];
				}
			}
			else
			{
				SetEnableColliders(true);
				man.SetInteger("state", 1);
			}
		}

		/// <summary>
		/// In stage 0, about every 5 s one random safe that is neither opened nor the current pick
		/// blinks for 0.5 s; nothing blinks once all safes are open.
		/// </summary>
		private void FixedUpdate()
		{
			if (currentStage == 0)
			{
				timer += Time.deltaTime;
				if (timer > 5f)
				{
					timer = 0f;
					IList<int> blinkCandidates = new List<int>();
					for (int i = 0; i < safes.Length; i++)
					{
						if (!openedSafes[i] && selectedSafe != i)
						{
							blinkCandidates.Add(i);
						}
					}
					if (blinkCandidates.Count > 0)
					{
						int index = blinkCandidates[Random.Range(0, blinkCandidates.Count)];
						StartCoroutine(StartBlinkSafe(index));
					}
				}
			}
		}

		private System.Collections.IEnumerator StartBlinkSafe(int index)
		{
			safes[index].SetInteger("state", 1);
			yield return new WaitForSeconds(0.5f);
			safes[index].SetInteger("state", 0);
		}

		private void State2SetManPosition(int pos_index)
		{
			man.transform.parent = manPositions[pos_index];
			man.transform.localPosition = Vector3.zero;
		}

		private void SetActualMan(int man)
		{
			actualMan = man;
		}

		private Animator GetActualMan()
		{
			return mans[actualMan];
		}

		/// <summary>
		/// With actualMan 1 this returns mans[3], or mans[2] when inverted.
		/// </summary>
		private Animator GetActualMan2(bool inverted = false)
		{
			return mans[2 + (inverted ? 1 - actualMan : actualMan)];
		}
	}
}
