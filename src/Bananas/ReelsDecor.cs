/*
 * Drives the reel overlays and texts: each WinMessage highlights one win line, adds its amount to
 * totalScore and joins a list that Update cycles through once a second. StopReelMessage must run
 * before wins arrive, since cell indexes are looked up in the stored reelSymbols. After all lines,
 * ShowWinLinesCompletedMessage counts cells with symbol id 13 to award free spins, and PostSpin
 * either plays the free spin intro or outro or resets the total. freespin, first and last carry a
 * free spin series across spins, and GameState.CurrentGame.IsDone is false while PostSpin runs.
 */
using System;
using UnitySlot;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Bananas
{
	public class ReelsDecor : MonoBehaviour
	{
		private const int reelsNum = 5;
		private const int rowsNum = 3;

		[SerializeField]
		private GameObject[] linesPl;
		[SerializeField]
		private UILabel centerCresditsWordLabel;
		[SerializeField]
		private WordEnding creditsWord;
		[SerializeField]
		private UILabel topTableLabel;
		[SerializeField]
		private UILabel topTableCreditLabel;

		/// <summary>
		/// Index of the stored win now shown; -1 means none, and WinMessage increments it so it
		/// points at the entry just added.
		/// </summary>
		private int currentInfoIndex = -1;
		private SpriteRenderer currentLine;
		[SerializeField]
		private SpriteRenderer[] lines;
		[SerializeField]
		private Sprite[] frames;
		private List<WMWinInfo> winLinesInfo = new List<WMWinInfo>();

		[SerializeField]
		private WinningIcon[] winningOverlay;

		private bool timerActive = false;
		private float time = 0f;
		private float timer = 1f;

		private CurrentSlotInfo slotInfo;

		[SerializeField]
		private UILabel infobox;

		[SerializeField]
		private GameObject topObject;

		[SerializeField]
		private GameObject centerInfoObject;
		[SerializeField]
		private GameObject centerInfoTextObject;
		[SerializeField]
		private GameObject centerWinTextObject;
		[SerializeField]
		private UILabel bigWin;

		private List<int> reelSymbols = new List<int>();

		/// <summary>
		/// Free spins left; oldFreespin keeps the value from before the last SpinStartMessage so
		/// ReturnFreeSpinValueBeforeDisconnect can restore it.
		/// </summary>
		private int freespin = 0;
		private int oldFreespin = 0;
		private int freespinFullCount = 0;
		/// <summary>
		/// first marks the spin that awarded a new series, last the final free spin of a series;
		/// FreeSpin uses them to choose the intro or the outro.
		/// </summary>
		private bool first = false;
		private bool last = false;

		/// <summary>
		/// Sum of line wins; it persists across a free spin series so the top table shows the
		/// series total, and PostSpin clears it outside a series.
		/// </summary>
		private ulong totalScore = 0;


		[SerializeField]
		private string goodLuckText;
		[SerializeField]
		private string creditsWonText;
		[SerializeField]
		private string placeYourBetText;
		[SerializeField]
		private string freespinOfText;

		[SerializeField]
		private GameObject transparentBack;

		void Start()
		{
			var slotContainer = GameObject.FindGameObjectWithTag("SlotContainer");
			slotInfo = slotContainer.GetComponent<CurrentSlotInfo>();
			HideAllFrames(true);
		}

		/// <summary>
		/// Ends any free spin series at once: stops coroutines and invokes, clears every counter,
		/// text and overlay, zeroes the info bar win and marks the game done.
		/// </summary>
		void CloseFreeSpinMessage()
		{
			infobox.text = goodLuckText;
			freespin = 0;
			first = false;
			last = false;
			CommonHelper.SlotMenuInfoBar.Win = 0;
			StopAllCoroutines();
			CancelInvoke();
			HideAllFrames(true);
			topTableLabel.text = string.Empty;
			topTableCreditLabel.text = string.Empty;
			infoList = null;
			centerCresditsWordLabel.text = string.Empty;
			currentInfoIndex = -1;
			winLinesInfo = new List<WMWinInfo>();
			timerActive = false;
			time = 0f;
			topObject.SetActive(false);
			centerInfoObject.SetActive(false);
			centerInfoTextObject.SetActive(false);
			centerWinTextObject.SetActive(false);
			bigWin.text = string.Empty;
			freespinFullCount = 0;
			totalScore = 0;
			transparentBack.SetActive(false);
			SoundManager.Instance.Stop("freespin:start");
			SoundManager.Instance.Stop("freespin:end");
			GameState.CurrentGame.IsDone = true;
		}

		public void StopReelMessage(int key)
		{
			reelSymbols.Clear();
			reelSymbols.AddRange(GameState.CurrentGame.ReelSymbols);
		}

		private void SpinMessage()
		{
			Reset();

			if (freespin <= 0 && !last)
			{
				infobox.text = goodLuckText;
			}

			SoundManager.Instance.Stop("risk:wait");

			topTableLabel.text = StringUtil.FormatMoney(totalScore);
			topTableCreditLabel.text = creditsWord.GetAgreedWord(totalScore);

			CommonHelper.SlotMenuInfoBar.Win = totalScore;
		}

		private void MaxBetMessage()
		{
			StartCoroutine(ShowGameLines(false));
		}

		private void LinesMessage(int delta)
		{
			StartCoroutine(ShowGameLines(true));
		}

		private IEnumerator ShowGameLines(bool showLines)
		{
			yield return new WaitForEndOfFrame();
			var count = GameState.CurrentGame.Lines;
			for (int i = 0; i < lines.Length; i++)
			{
				lines[i].enabled = i < count && showLines;
				linesPl[i].SetActive(i < count);
			}
		}
		List<WMWinInfo> infoList = null;

		public void WinSymbolsMessage( List<WMWinInfo> infoList)
		{
		    this.infoList = infoList;
			HideAllFrames(false);
		}

		/// <summary>
		/// info.symbols holds cell indexes into reelSymbols and winningOverlay; only the first
		/// |winLinesCount| of them are played, so the sign of the count is ignored.
		/// </summary>
		private void PlayWinAnimation(WMWinInfo info)
		{
			for (int i = 0; i < reelsNum; i++)
			{
				if (i < Mathf.Abs(info.winLinesCount))
				{
					int index = info.symbols[i];
					int symbid = reelSymbols[index];
					winningOverlay[index].PlayWinClip(symbid);
					winningOverlay[index].Show();
				}
			}

			// if free spin playing animation
			if (info.winLinesCount == 0 && GameState.FreeGame.ScatterScore > 0)
			{
				for (int i = 0; i < reelSymbols.Count; i++)
				{
					var id = reelSymbols[i];
					if (id == 13)
					{
						winningOverlay[i].PlayWinClip(id);
					}
				}
			}
		}

		public void WinMessage(WMWinInfo info)
		{
			PlayWinAnimation(info);
			timerActive = true;
			transparentBack.SetActive(true);
			winLinesInfo.Add(info);
			currentInfoIndex++;
			if (info.amount > 0)
			{
				totalScore += info.amount;
				topTableLabel.text = StringUtil.FormatMoney(totalScore);
				topTableCreditLabel.text = creditsWord.GetAgreedWord(totalScore);
				infobox.text = string.Format(creditsWonText, StringUtil.FormatMoney(info.amount), creditsWord.GetAgreedWord(info.amount));


				CommonHelper.SlotMenuInfoBar.Win = totalScore;
			}

			ApplyWinInfo(info);
			SoundManager.Instance.Play("win:" + Mathf.Abs(info.winLinesCount).ToString());

		}

		/// <summary>
		/// Every timer seconds it moves to the next stored win, wrapping round, so three wins show
		/// in the order 0, 1, 2, 0. ApplyWinInfo resets time, so a new WinMessage restarts the
		/// interval.
		/// </summary>
		void Update()
		{
			var collSize = winLinesInfo.Count;
			if (collSize > 0)
			{
				time += Time.deltaTime;
				if (time >= timer)
				{
					time = 0f;
					currentInfoIndex = ++currentInfoIndex%collSize;
					ApplyWinInfo(winLinesInfo[currentInfoIndex]);
				}
			}
		}

		private void CalcFreeSpinCount()
		{
			// Three or more cells with id 13 award 45 spins. first is set only when no spins were
			// left; on the final free spin a retrigger makes first and last both true, and both
			// are cleared so the series goes on with neither outro nor intro.
			var scatterCount = reelSymbols.Count(x => x == 13);
			int awardedSpins = (scatterCount >= 3) ? 45 : 0;
			first = (freespin == 0 && awardedSpins > 0);
			freespin += awardedSpins;
			freespinFullCount += awardedSpins;

			if (last && first)
			{
				last = first = false;
			}
		}

		private IEnumerator FirstFreeSpinAnimation()
		{
            SoundManager.Instance.Play("freespin:start");
            centerInfoTextObject.SetActive(true);
			centerWinTextObject.SetActive(false);
            centerInfoObject.SetActive(true);

            yield return new WaitForSeconds(2.5f);

			centerInfoObject.SetActive(false);
			topObject.SetActive(true);

			yield return new WaitForSeconds(2f);
		}

		private IEnumerator AnimateEndFreeGame()
		{
            SoundManager.Instance.Play("freespin:end");
            Reset();
			bigWin.text = StringUtil.FormatMoney(totalScore);
			centerCresditsWordLabel.text = creditsWord.GetAgreedWord(totalScore);
			centerInfoTextObject.SetActive(false);
			centerInfoObject.SetActive(true);
			centerWinTextObject.SetActive(true);

			yield return new WaitForSeconds(3f);
			topObject.SetActive(false);
			centerInfoObject.SetActive(false);
			bigWin.text = string.Empty;
			freespinFullCount = 0;
			totalScore = 0;
		}

		private IEnumerator FreeSpin()
		{
			if (first && !last)
			{
				yield return StartCoroutine(FirstFreeSpinAnimation());
			}
			else
			{
				bool currentLast = last;
				if (last)
				{
					last = false;
				}

				if (currentLast)
				{
					yield return StartCoroutine(AnimateEndFreeGame());
				}
			}

			yield return new WaitForSeconds(1f);
		}

		void OnEnable()
		{
			Reset();
			infobox.text = goodLuckText;

			StartCoroutine(PostEnable());
			SoundManager.Instance.Stop("risk:wait");
		}

		/// <summary>
		/// Waits two frames before reading Lines for the line markers.
		/// </summary>
		IEnumerator PostEnable()
		{
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			var linesCount = GameState.CurrentGame.Lines;
			for (int i = 0; i < linesPl.Length; i++)
			{
				linesPl[i].SetActive(i < linesCount);
			}
		}

		private void Reset()
		{
			this.timerActive = false;
			this.currentInfoIndex = -1;
			this.winLinesInfo = new List<WMWinInfo>();
			HideAllFrames(true);
			transparentBack.SetActive(false);
		}

		/// <summary>
		/// Decrements before the spin, so with 45 awarded the first free spin shows 1 of 45;
		/// reaching zero marks this spin as the last.
		/// </summary>
		void SpinStartMessage()
		{
			oldFreespin = freespin;
			Reset();
			if (this.freespin > 0)
			{
				this.freespin--;
				if (this.freespin == 0)
				{
					this.last = true;
				}
				infobox.text = string.Format(freespinOfText, (freespinFullCount - freespin), freespinFullCount);
				return;
			}

			infobox.text = goodLuckText;
		}

		public void ShowWinLinesCompletedMessage()
		{
			if (totalScore > 0)
			{
				infobox.text = string.Format(creditsWonText, StringUtil.FormatMoney(totalScore), creditsWord.GetAgreedWord(totalScore));
			}
			CalcFreeSpinCount();
			StartCoroutine(PostSpin());
		}

		public void ReturnFreeSpinValueBeforeDisconnect()
		{
			freespin = oldFreespin;
		}

		/// <summary>
		/// A one second pause follows any line or scatter win. During a series, or on its last
		/// spin, frames are cleared and FreeSpin plays the intro or outro; otherwise totalScore
		/// resets and the bet prompt shows only when nothing was won.
		/// </summary>
		IEnumerator PostSpin()
		{
			GameState.CurrentGame.IsDone = false;
			if (GameState.CurrentGame.WinLinesLength.Count > 0 || GameState.FreeGame.ScatterScore > 0)
			{
				yield return new WaitForSeconds(1f);
			}

			if (this.freespin > 0 || this.last)
			{
				HideAllFrames(true);
				winLinesInfo.Clear();
				CommonHelper.SlotController.SlotLinesManager.ResetState();
				StartCoroutine(OverrideInfoBar());
				yield return StartCoroutine(FreeSpin());
			}
			else
			{
				totalScore = 0;
				if (GameState.CurrentGame.WinLines.Count == 0 && GameState.FreeGame.ScatterScore == 0)
				{
					infobox.text = placeYourBetText;
				}
			}
			GameState.CurrentGame.IsDone = true;
		}

		private IEnumerator OverrideInfoBar()
		{
			yield return new WaitForEndOfFrame();
			topTableLabel.text = StringUtil.FormatMoney(totalScore);
			topTableCreditLabel.text = creditsWord.GetAgreedWord(totalScore);
			CommonHelper.SlotMenuInfoBar.Win = totalScore;
		}

		private void ApplyWinInfo(WMWinInfo info)
		{
			time = 0f;
			HideAllFrames(false);
			if (info.line > 0)
			{
				var lineFrame = frames[info.line - 1];
				var indexes = info.symbols;
				currentLine = lines[info.line - 1];
				currentLine.enabled = true;
				for (int i = 0; i < reelsNum; i++)
				{
					if (i < Mathf.Abs(info.winLinesCount))
					{
						winningOverlay[indexes[i]].ShowFrame(lineFrame);
					}
				}
			}
			else
			{
				// free spin
				var sprite = frames[1];
				for (int i = 0; i < reelSymbols.Count; i++)
				{
					var id = reelSymbols[i];
					if (id == 13)
					{
						winningOverlay[i].ShowFrame(sprite);
					}
				}
			}
		}

		/// <summary>
		/// full hides the overlays completely, including win clips; otherwise only their frames are
		/// hidden.
		/// </summary>
		private void HideAllFrames(bool full = false)
		{
			if (currentLine != null)
			{
				currentLine.enabled = false;
				currentLine = null;
			}

			foreach (var spriteRenderer in this.lines)
			{
				spriteRenderer.enabled = false;
			}

			foreach (var overlay in this.winningOverlay)
			{
				if (!full)
				{
					overlay.HideFrame();
				}
				else
				{
					overlay.Hide();
				}
			}
		}
	}
}
