/*
 * Runs a two-stage pick bonus. In the first stage the player picks one of five rocks; each pick
 * sends a request, and GameState.BonusGame.Score then decides whether a barrier falls (win) or the
 * prisoner is blocked (loss). The shovel allows one loss; three wins clear the barriers and a
 * fourth leads to the super bonus, where the player picks left or right once per raft step until a
 * loss or the last raft sprite. Wins are kept as multiples of Bet*Lines in winCoef and winCoefFull
 * and paid out by EndCoroutine. Steps are chained with Invoke by method name, so renaming those
 * methods breaks the flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnitySlot;
using UnityEngine;

namespace Alcatraz
{
	public class BonusController : MonoBehaviour
	{
		[SerializeField]
		private GameObject bonusContainer;
		[SerializeField]
		private GameObject shovel;
		[SerializeField]
		private Animator ghost;
		[SerializeField]
		private Animator blockage;
		[SerializeField]
		private GameObject barrier;
		[SerializeField]
		private GameObject barrierLevel1;
		[SerializeField]
		private GameObject barrierLevel2;
		[SerializeField]
		private GameObject barrierLevel3;
		[SerializeField]
		private Transform prisonerTransform;
		[SerializeField]
		private Animator prisonerAnimator;
		[SerializeField]
		private Animator rocks;
		[SerializeField]
		private List<Collider> rocksColliders;
		[SerializeField]
		private GameObject superBonusContainer;
		[SerializeField]
		private UILabel bonusInfo;
		[SerializeField]
		private UILabel superBonusInfo;
		[SerializeField]
		private UILabel winLabel;
		[SerializeField]
		private UILabel winFullLabel;
		/// <summary>
		/// Horizontal spacing between rock lines; SetLine multiplies it by an offset from -2 to 2.
		/// </summary>
		private const float prisonerLineDelta = 0.6f;
		/// <summary>
		/// Win of the current pick in units of Bet*Lines; WinApply moves it into winCoefFull, which
		/// EndCoroutine counts down and pays out.
		/// </summary>
		private ulong winCoef;
		private ulong winCoefFull;

		/// <summary>
		/// Index into both details and raft; it grows by one per super bonus win.
		/// </summary>
		private int superBonusStep;
		[SerializeField]
		private List<Sprite> raft;
		[SerializeField]
		private SpriteRenderer raftRenderer;
		[SerializeField]
		private List<RaftDetail> details;
		[SerializeField]
		private Animator boom;
		[SerializeField]
		private Collider leftCollider;
		[SerializeField]
		private Collider rightCollider;

		/// <summary>
		/// One super bonus choice pair. An empty prefix leaves RootAnimator's states alone;
		/// otherwise a pick plays the state named Left or Right followed by prefix.
		/// </summary>
		[Serializable]
		public class RaftDetail
		{
		    public Animator RootAnimator;
		    public GameObject LeftObject;
		    public GameObject RightObject;
            public string prefix;
		}

		/// <summary>
		/// Restores the first stage: shovel and all three barriers shown, prisoner back at the
		/// centre, rocks clickable and both win counters zeroed.
		/// </summary>
		private void InitBonus()
		{
			shovel.SetActive(true);
			ghost.gameObject.SetActive(false);
			blockage.gameObject.SetActive(false);
			barrier.SetActive(true);
			barrierLevel1.SetActive(true);
			barrierLevel2.SetActive(true);
			barrierLevel3.SetActive(true);
			prisonerTransform.localPosition = Vector3.zero;
			prisonerTransform.gameObject.SetActive(true);
			prisonerAnimator.Play("Prisoner");
			rocks.gameObject.SetActive(true);

			rocksColliders.ForEach(x => x.enabled = true);
			rocks.Play("RocksStay");
			ActivateRocksColliders();

			SoundManager.Instance.Play("bonus:back");
			winCoef = 0;
			winLabel.text = winCoef.ToString();
			winCoefFull = 0;
			winFullLabel.text = winCoefFull.ToString();
		}


		public void Rock1()
		{
			SetLine(1);
		}

		public void Rock2()
		{
			SetLine(2);
		}

		public void Rock3()
		{
			SetLine(3);
		}

		public void Rock4()
		{
			SetLine(4);
		}

		public void Rock5()
		{
			SetLine(5);
		}

		private void SetLine(int line)
		{
			// Disabling the colliders stops a second pick while the request is pending;
			// NewBonusLevel turns them back on.
			rocksColliders.ForEach(x => x.enabled = false);
			// Shifts 1..5 to -2..2, so Rock1 puts the prisoner at x = -1.2 and Rock5 at x = 1.2.
			line -= 3;
			Vector3 position = prisonerTransform.localPosition;
			position.x = prisonerLineDelta*line;
			prisonerTransform.localPosition = position;

			// Runs once the request returns, so Score is read after it; the one second delay lets
			// the rock animation play before the result.
			Action postRockRaise = () =>
			{
				RaiseRock();

				if (GameState.BonusGame.Score != 0)
				{
					Invoke("BonusLineWin", 1f);
				}
				else
				{
					Invoke("BonusLineLose", 1f);
				}
			};

			// The second callback cancels every pending Invoke on this component and ends the
			// bonus game at once.
			ServerHelper.SafeBonusGameRequest(
				postRockRaise,
				() =>
				{
					CancelInvoke();
					CommonHelper.SlotController.BonusGameEnded();
				});
		}

		private void EndGame()
		{
			End(CommonHelper.SlotController.BonusGameEnded);
		}

		private void End( Action postAction )
		{
			StartCoroutine( EndCoroutine( postAction ) );
		}

		private IEnumerator EndCoroutine( Action postAction )
		{
			while (winCoefFull > 0)
			{
				yield return new WaitForEndOfFrame();
				winCoefFull--;
				winFullLabel.text = winCoefFull.ToString();

				SoundManager.Instance.Play("bonus:move");
				
                CommonHelper.SlotMenuInfoBar.Win += (ulong)(GameState.CurrentGame.Bet * GameState.CurrentGame.Lines);
			}

			yield return new WaitForSeconds(0.7f);
			postAction();
		}

		private void RaiseRock()
		{
			rocks.Play("Rocks");
			prisonerAnimator.Play("PrisonerRaise");
			Invoke( "PlayRockSound" , 0.5f );
		}

		private void PlayRockSound()
		{
			SoundManager.Instance.Play("bonus:rock");
		}

		/// <summary>
		/// A loss with the shovel still shown costs only the shovel and restarts the rocks; a loss
		/// without it shows the ghost and ends the game.
		/// </summary>
		private void BonusLineLose()
		{
			blockage.gameObject.SetActive(true);
			blockage.Play("Blockage");
			prisonerTransform.localPosition = Vector3.zero;

			if (shovel.activeSelf)
			{
				SoundManager.Instance.Play("bonus:lose");
				shovel.SetActive(false);
				Invoke("NewBonusLevel", 1f);
			}
			else
			{
				SoundManager.Instance.Play("bonus:ghost");
				Invoke("EndBonus", 0.5f);
			}
		}

		private void NewBonusLevel()
		{
			ActivateRocksColliders();
			rocks.Play("RocksStay");
			blockage.gameObject.SetActive(false);
		}

		private void EndBonus()
		{
			ghost.gameObject.SetActive(true);
			ghost.Play("Ghost");
			Invoke("EndGame", 2f);
		}

		private void ActivateRocksColliders()
		{
			rocksColliders.ForEach(x => x.enabled = true);
		}

		private void WinApply()
		{
			winCoefFull += winCoef;
			winFullLabel.text = winCoefFull.ToString();
			winCoef = 0;
			winLabel.text = winCoef.ToString();
		}

		private void BonusLineWin()
		{
			winCoef += (ulong) GameState.BonusGame.Score/(ulong) (GameState.CurrentGame.Bet*GameState.CurrentGame.Lines);
			winLabel.text = winCoef.ToString();

			// Barriers fall in order 1, 2, 3, each win restarting the rocks; a win with all three
			// gone applies the win at 0.5 s and starts the payout at 0.8 s, so the last win is
			// already in winCoefFull.
			if (barrierLevel1.activeSelf)
			{
				barrierLevel1.SetActive(false);
				Invoke("NewBonusLevel", 1f);
				Invoke("WinApply", 1f);
			}
			else
			{
				if (barrierLevel2.activeSelf)
				{
					barrierLevel2.SetActive(false);
					Invoke("NewBonusLevel", 1f);
					Invoke("WinApply", 1f);
				}
				else
				{
					if (barrierLevel3.activeSelf)
					{
						barrierLevel3.SetActive(false);
						Invoke("NewBonusLevel", 1f);
						Invoke("WinApply", 1f);
					}
					else
					{
						Invoke("WinApply", 0.5f);
						Invoke("EndSafeBonus", 0.8f);
					}
				}
			}
		}

		private void EndSafeBonus()
		{
			End(StartSuperBonus);
		}

		/// <summary>
		/// Called after the first-stage payout, so the super bonus starts with both counters at
		/// zero.
		/// </summary>
		private void StartSuperBonus()
		{
			bonusContainer.SetActive(false);
			superBonusContainer.SetActive(true);
			SoundManager.Instance.Stop("bonus:back");
			SoundManager.Instance.Play("superbonus:back");
		}

		/// <summary>
		/// Shows the first raft sprite, hides details 1 and up, and opens round 0.
		/// </summary>
		private void InitSuperBonus()
		{
			superBonusStep = 0;
			raftRenderer.sprite = raft[0];
			boom.gameObject.SetActive(false);
			for (int i = 1; i < details.Count; i++)
			{
				EndRound(i);
			}
			StartRound(0);
		}

		private void SetDetail(RaftDetail detail,  bool enable)
		{
		    detail.RootAnimator.gameObject.SetActive(enable);
		    if (detail.prefix != string.Empty)
		    {
                detail.RootAnimator.SetBool("play", true);
            }
		    detail.LeftObject.SetActive(enable);
            detail.RightObject.SetActive(enable);
        }

		private void StartRound()
		{
			StartRound(superBonusStep);
		}

		private void StartRound(int level)
		{
		    SetDetail(details[level], true);
			leftCollider.enabled = true;
			rightCollider.enabled = true;
		}
		private void EndRound()
		{
			EndRound(superBonusStep);
		}

		private void EndRound(int level)
		{
            SetDetail(details[level], false);
        }

		public void SuperBonusChoiceRight()
		{
		    if (details[superBonusStep].prefix != string.Empty)
		    {
                details[superBonusStep].RootAnimator.SetBool("play", false);
                details[superBonusStep].RootAnimator.Play("Right" + details[superBonusStep].prefix);
            }
			SuperBonusChoice(details[superBonusStep].RightObject);
		}
		public void SuperBonusChoiceLeft()
        {
            if (details[superBonusStep].prefix != string.Empty)
            {
                details[superBonusStep].RootAnimator.SetBool("play", false);
                details[superBonusStep].RootAnimator.Play("Left" + details[superBonusStep].prefix);
            }
            SuperBonusChoice(details[superBonusStep].LeftObject);
		}

		/// <summary>
		/// On a win the raft advances, the finished detail is hidden and the score is added and
		/// applied; reaching the last raft sprite ends the game, so with four sprites three wins
		/// finish it, and details needs an entry for each earlier step. On a loss the explosion
		/// plays where the chosen object stood.
		/// </summary>
		private IEnumerator SuperBonusHandler(Vector3 localPos)
		{
			// win
			if (GameState.BonusGame.Score != 0)
			{
				yield return new WaitForSeconds(0.5f);
				SoundManager.Instance.Play("superbonus:win");

				superBonusStep++;
				raftRenderer.sprite = raft [superBonusStep];

				yield return new WaitForSeconds(1f);
				EndRound(superBonusStep - 1);

				winCoef += (ulong) GameState.BonusGame.Score/(ulong) (GameState.CurrentGame.Bet*GameState.CurrentGame.Lines);
				winLabel.text = winCoef.ToString();
				yield return new WaitForSeconds(1f);
				WinApply();

				if (superBonusStep == raft.Count - 1)
				{
					yield return new WaitForSeconds(1f);
					EndGame();
				}
				else
				{
					StartRound();
				}
			}
			// lose
			else
			{
				boom.transform.localPosition = localPos;
				boom.gameObject.SetActive(true);
				SoundManager.Instance.Play("superbonus:lose");
				boom.Play("Boom");
				yield return new WaitForSeconds(1f);
				EndGame();
			}
		}

		/// <summary>
		/// Both colliders are disabled so only one side can be picked per round; the position is
		/// read before the object is hidden so the explosion can be placed there.
		/// </summary>
		private void SuperBonusChoice(GameObject choiceObject)
		{
			leftCollider.enabled = false;
			rightCollider.enabled = false;
			Vector3 localPos = choiceObject.transform.localPosition;
			choiceObject.SetActive(false);

			ServerHelper.DoorBonusGameRequest(
				() =>
				{
					StartCoroutine(SuperBonusHandler(localPos));
				},
				() =>
				{
					CancelInvoke();
					CommonHelper.SlotController.BonusGameEnded();
				});
		}

		private void SuperBonusWin()
		{
			superBonusStep++;
			raftRenderer.sprite = raft[superBonusStep];
		}

		private void SuperBonusLose()
		{

		}

		/// <summary>
		/// Each enable resets both stages, preparing the super bonus while keeping it hidden.
		/// </summary>
		void OnEnable()
		{
			InitBonus();
			bonusContainer.SetActive(true);

			InitSuperBonus();
			superBonusContainer.SetActive(false);
		}
	}
}
