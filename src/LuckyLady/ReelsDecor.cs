/*
 * Drives the look and sound of a five-reel, three-row slot: it reacts to spin, reel-stop, win and
 * line messages, outlines winning symbols through the WinningIcon overlays, and runs the free-spin
 * intro, counter and end summary. The reel grid is a flat list where reel r, row w sits at index r
 * * 3 + w, and the same index picks the overlay in winningOverlay. Each WinMessage appends a win
 * to winLinesInfo, and Update cycles through that list once per second; Reset empties it at every
 * spin start. ShowWinLinesCompletedMessage must follow the wins of a spin: it counts new free
 * spins and starts PostSpin, which keeps GameState.CurrentGame.IsDone false until the result has
 * been shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;
using UnitySlot;
using System;

namespace LuckyLady {
	public class ReelsDecor : MonoBehaviour {

		const int reelsNum = 5;
		const int rowsNum = 3;

		#region Unity Editor Values
		[SerializeField]
		//Lines
		private GameObject[] linesPl;
		[SerializeField]
		private WordEnding ending;
		[SerializeField]
		private CurrentSlotInfo slotInfo;
		//Freespin related
		private int freespin = 0;
		/// <summary>
		/// Free-spin count saved at each spin start so ReturnFreeSpinValueBeforeDisconnect can undo
		/// that spin's decrement.
		/// </summary>
		private int oldFreespin = 0;
		/// <summary>
		/// Total free spins awarded in the current round, used as the second number of the
		/// freespinOfText counter.
		/// </summary>
		private int freespinFullCount = 0;
		/// <summary>
		/// first marks a spin that just opened a free-spin round; last marks the final free spin,
		/// whose result still counts as free play.
		/// </summary>
		private bool first = false;
		private bool last = false;
		[SerializeField]
		private GameObject topTable;
		[SerializeField]
		private UILabel topTableLabel;
		[SerializeField]
		private UILabel topTableCreditLabel;
		[SerializeField]
		private UILabel centerTableCreditLabel;
		[SerializeField]
		private GameObject centerTable;
		[SerializeField]
		private GameObject centerTableBlank;
		[SerializeField]
		private UILabel bigWin;
		[SerializeField]
		private UILabel infobox;

		/// <summary>
		/// Sum of win amounts since the last clear; shown in the top table and in the end-of-round
		/// summary.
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
		#endregion

		#region Reward values

		RewardInfo rewardInfo = new RewardInfo();

		#endregion

		#region Win info values

		SpriteRenderer currentLine = null;
		[SerializeField]
		private SpriteRenderer[] lines;
		[SerializeField]
		private Sprite[] frames;
		[SerializeField]
		private GameObject transparentBack;
		[SerializeField]
		private WinningIcon[] winningOverlay;

		/// <summary>
		/// Index into winLinesInfo of the win on display; -1 means none, so the next increment
		/// lands on 0.
		/// </summary>
		int currentInfoIndex = -1;
		bool timerActive = false;
		float time = 0;
		List<WMWinInfo> winLinesInfo = new List<WMWinInfo>();
		List<WMWinInfo> infoList;
		
		/// <summary>
		/// Flat reel grid copied from ReelSymbols in WinSymbolsMessage; the indexes in
		/// WMWinInfo.symbols point into it.
		/// </summary>
		List<int> symbols = new List<int>();
		/// <summary>
		/// Seconds each win stays highlighted before Update moves to the next one.
		/// </summary>
		private float timer = 1.0f;
		#endregion

		/// <summary>
		/// Ends any free-spin round at once: stops coroutines and invokes, clears counters, totals,
		/// tables and overlays, and marks the game done without playing the end summary.
		/// </summary>
		void CloseFreeSpinMessage() {
			infobox.text = goodLuckText;
			freespin = 0;
			first = false;
			last = false;
			CommonHelper.SlotMenuInfoBar.Win = 0;
			StopAllCoroutines();
			CancelInvoke();
			HideAllFrames(true);
			foreach(WinningIcon winIc in winningOverlay) {
				winIc.StopStar();
			}
			infoList = null;
			currentInfoIndex = -1;
			winLinesInfo = new List<WMWinInfo>();
			timerActive = false;
			time = 0;
			totalScore = 0;
			transparentBack.SetActive(false);
			topTable.SetActive(false);
			topTableLabel.text = string.Empty;
			topTableCreditLabel.text = string.Empty;
			centerTableCreditLabel.text = string.Empty;
			centerTable.SetActive(false);
			centerTableBlank.SetActive(false);
			bigWin.text = string.Empty;
			freespinFullCount = 0;
			GameState.CurrentGame.IsDone = true;
		}
		
		void OnEnable() {
			Reset();
			infobox.text = goodLuckText;
			topTable.SetActive(false);
			StartCoroutine(PostEnable());
			SoundManager.Instance.Stop("risk:wait");
		}
		
		IEnumerator PostEnable() {
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			int linesCount = GameState.CurrentGame.Lines;
			for (int i = 0; i < linesPl.Length; i++) {
				linesPl[i].SetActive(i < linesCount);
			}
		}
		
		/// <summary>
		/// With three stored wins and timer 1, the highlight goes 0, 1, 2, 0 and so on, one step
		/// per second.
		/// </summary>
		void Update() {
			int count = winLinesInfo.Count;
			if (count > 0) {
				time += Time.deltaTime;
				if (time >= timer) {
					time = 0;
					currentInfoIndex++;
					currentInfoIndex = currentInfoIndex % count;
					ApplyWinInfo(winLinesInfo[currentInfoIndex]);
				}
			}
		}
		
		/// <summary>
		/// Clears the win cycle and fully hides the overlays, but leaves free-spin state and
		/// totalScore untouched.
		/// </summary>
		void Reset() {
			timerActive = false;
			currentInfoIndex = -1;
			winLinesInfo = new List<WMWinInfo>();
			HideAllFrames(true);
			transparentBack.SetActive(false);
		}
		
		/// <summary>
		/// Free spins are counted before PostSpin starts, because PostSpin reads freespin, first
		/// and last.
		/// </summary>
		public void ShowWinLinesCompletedMessage () {
			CalcFreeSpinCount();
			StartCoroutine(PostSpin());
		}
		
		/// <summary>
		/// Restores the count saved by the latest SpinStartMessage, undoing its decrement.
		/// </summary>
		public void ReturnFreeSpinValueBeforeDisconnect() {
			freespin = oldFreespin;
		}
		
		IEnumerator PostSpin () {
			GameState.CurrentGame.IsDone = false;
			// Leaves one second for the win display before the total is shown, but only when there
			// was a line or scatter win.
			if (GameState.CurrentGame.WinLinesLength.Count > 0 || GameState.FreeGame.ScatterScore > 0) {
				yield return new WaitForSeconds(1f);
			}
			
			if (totalScore > 0) {
				ShowScore(totalScore);
			}

			// last keeps free-spin handling for the final free spin, where freespin has already
			// reached 0.
			if (freespin > 0 || last) {
				HideAllFrames(true);
				winLinesInfo.Clear();
				yield return StartCoroutine(ShowCurrentFreeSpinResult());
			} else {
				// Outside free spins the total covers only this spin, so it starts again from
				// zero.
				totalScore = 0;
				if (GameState.CurrentGame.WinLines.Count == 0) {
					infobox.text = placeYourBetText;
				}
			}
			GameState.CurrentGame.IsDone = true;
		}
		
		IEnumerator ShowCurrentFreeSpinResult () {
			
			// The intro plays only on a spin that opened a round; last is cleared before the end
			// animation so the summary runs once.
			if (first && !last)	{
				yield return StartCoroutine(FirstFreeSpinAnimation());
			} else {
				bool currentLast = last;
				if (last) {
					last = false;
				}
				if (currentLast) {
					yield return StartCoroutine(AnimateEndFreeGame());
				}			
			}
		}
		
		public void StopReelMessage (int key) {
			if (freespin <= 0 && !last) {
				// Reel key owns the three entries starting at key * 3; for example, key 2 checks
				// indexes 6 to 8 and plays "2scatter" if any of them is symbol 13.
				bool anyScatter = GameState.CurrentGame.ReelSymbols.GetRange(rowsNum * key, rowsNum).Count(x => x == 13) > 0;
				SoundManager.Instance.Play(anyScatter ? key + "scatter" : "reel:stop");
				// Reel 4 is the last of five, so its stop also ends the spin sound.
				if (key == 4) {
					SoundManager.Instance.Stop("reel:spin");
				}
			}
		}
		
		public void WinSymbolsMessage(List<WMWinInfo> infoList) {
			// An empty grid is reported instead of stored, so the previous symbols stay in place.
			if (GameState.CurrentGame.ReelSymbols.Any()) {
				this.infoList = infoList;
				symbols = GameState.CurrentGame.ReelSymbols;
				HideAllFrames();
			} else {
				Bugsnag.Notify(new Exception("Luckylady reels is empty: " + GameState.CurrentGame.LastResponse));
			}
		}
		
		private void PlayWinAnimation(WMWinInfo info) {
			for (int i = 0; i < reelsNum; i++) {
				// winLinesCount may be negative; its absolute value is how many entries of
				// info.symbols belong to the win.
				if (i < Mathf.Abs(info.winLinesCount)) {
					int winSymbol = info.symbols[i];
					int reelSymbol = symbols[winSymbol];
					winningOverlay[winSymbol].PlayWinClip(reelSymbol, freespin > 0 || last);
					winningOverlay[winSymbol].Show();
				}
			}
			if (info.line == 0 && GameState.FreeGame.ScatterScore > 0) {
				for (int i = 0; i < symbols.Count; i++) {
					if (symbols [i] == 13) {
						winningOverlay [i].PlayScatterClip (freespin > 0 || last);
					}
				}
			}
		}
		
		/// <summary>
		/// The top table shows the running totalScore, while the infobox and the info bar show the
		/// amount passed in.
		/// </summary>
		private void ShowScore (ulong score) {
			topTableLabel.text = StringUtil.FormatMoney(totalScore);
			topTableCreditLabel.text = ending.GetAgreedWord(totalScore);	
			infobox.text = string.Format(creditsWonText, StringUtil.FormatMoney(score), ending.GetAgreedWord(score));
			CommonHelper.SlotMenuInfoBar.Win = score;
		}
		
		/// <summary>
		/// Adds the win to the cycle and shows it at once; currentInfoIndex moves with the list so
		/// Update continues from the next win.
		/// </summary>
		public void WinMessage(WMWinInfo info) {
			PlayWinAnimation(info);
			timerActive = true;
			winLinesInfo.Add(info);
			currentInfoIndex++;
			ApplyWinInfo(info);
			totalScore += info.amount;
			ShowScore(info.amount);
			transparentBack.SetActive(true);
			// The sound is chosen by symbol count: 4 symbols play "win4", while 2 reuse "win3".
			string soundName = Mathf.Abs(info.winLinesCount).ToString();
			if (Mathf.Abs(info.winLinesCount) == 2) {
				soundName = "3";
			}
			soundName = "win" + soundName;
			SoundManager.Instance.Play(soundName);
		}
		
		/// <summary>
		/// Three or more symbol 13 on the grid award 15 spins; for example, three scatters with
		/// freespin 0 give freespin 15 and set first.
		/// </summary>
		private void CalcFreeSpinCount() {
			int count = GameState.CurrentGame.ReelSymbols.Count(i => i == 13);
			int newCount = (count >= 3 ? 15 : 0);
			first = (freespin == 0 && newCount > 0);
			freespin += newCount;
			freespinFullCount += newCount;
			// A retrigger on the final free spin continues the round, so neither the intro nor the
			// end summary plays.
			if (last && first) {
				last = first = false;
			}
		}
		
		/// <summary>
		/// Shows the center table for 1.5 s, then waits 1 s more before starting the free-spin reel
		/// sound.
		/// </summary>
		IEnumerator FirstFreeSpinAnimation () {
			topTable.SetActive(true);
			centerTable.SetActive(true);
			SoundManager.Instance.Play("freespin:start");
			yield return new WaitForSeconds(1.5f);
			centerTable.SetActive(false);
			yield return new WaitForSeconds(1.0f);
			SoundManager.Instance.Play("freespin:reel");
		}
		
		/// <summary>
		/// Reset runs first so no win highlight stays under the 3 s summary of totalScore; the
		/// total and the round count are cleared afterwards.
		/// </summary>
		IEnumerator AnimateEndFreeGame () {
			Reset();
			SoundManager.Instance.Stop("freespin:reel");
			SoundManager.Instance.Play("freespin:end");
			bigWin.text = StringUtil.FormatMoney(totalScore);
			centerTableCreditLabel.text = ending.GetAgreedWord(totalScore);
			centerTableBlank.SetActive(true);
			yield return new WaitForSeconds(3f);
			centerTableBlank.SetActive(false);
			bigWin.text = string.Empty;
			topTable.SetActive(false);
			freespinFullCount = 0;
			totalScore = 0;
		}
		
		/// <summary>
		/// During free spins the info bar gets totalScore, which is then the round total so far.
		/// </summary>
		void SpinMessage () {
			Reset();
			if (freespin <= 0 && !last) {
				infobox.text = goodLuckText;
			}
			SoundManager.Instance.Stop("risk:wait");
			CommonHelper.SlotMenuInfoBar.Win = totalScore;
		}
		
		void MaxBetMessage () {
			StartCoroutine(ShowGameLines(false));
		}
		
		void LinesMessage (int delta) {
			StartCoroutine(ShowGameLines(true));
		}
		
		/// <summary>
		/// Line sprites show only when showLines is true, so max bet refreshes the indicators
		/// without drawing lines; linesPl needs at least as many entries as lines.
		/// </summary>
		IEnumerator ShowGameLines (bool showLines) {
			yield return new WaitForEndOfFrame();
			int count = GameState.CurrentGame.Lines;
			
			for (int i = 0; i < lines.Length; i++) {
				lines[i].enabled = i < count && showLines;
				linesPl[i].SetActive(i < count);
			}
		}
		
		void SpinStartMessage () {
			oldFreespin = freespin;
			Reset();
			// The decrement happens before the spin: reaching 0 sets last, so the final free spin
			// still counts as free play. With freespinFullCount 15, the first spin leaves 14 and
			// shows 1 of 15.
			if (freespin > 0) {
				freespin--;
				if (freespin == 0) {
					last = true;
				}
				infobox.text = string.Format(freespinOfText, freespinFullCount - freespin, freespinFullCount);
			} else {
				SoundManager.Instance.Play("reel:spin");
				infobox.text = goodLuckText;
			}
			// Stars cover every overlay during free play; SetIconMessage hides them one position
			// at a time.
			if (freespin > 0 || last) {
				foreach (WinningIcon icon in winningOverlay) {
					icon.ShowStar();
				}
			}
		}
		
		void SetIconMessage (int index) {
			if (freespin > 0 || last) {
				// Reverses the row within each reel: index 3 (reel 1) maps to 5, and index 4 stays
				// 4.
				int reel = index / rowsNum;
				int row = 2 - index % rowsNum;
				index = reel * rowsNum + row;
				
				winningOverlay [index].HideStar();
			}
		}
		
		/// <summary>
		/// Hides the stars in seven waves 0.25 s apart: wave i hides each overlay whose reel plus
		/// row equals i, from index 0 in the first wave to index 14 (reel 4, row 2) in the last.
		/// </summary>
		IEnumerator HideStars () {
			int count = 7;
			for (int i = 0; i < count; i++) {
				int inc = i % 2;
				int max = i / 2;
				for (int d = 0; d <= max + inc; d++) {
					int inv = i - d;
					if (d < 5 && inv < 3) {
						winningOverlay[d * 3 + inv].HideStar();
					}
					if (inv < 5 && d < 3) {
						winningOverlay[inv * 3 + d].HideStar();
					}
				}
				yield return new WaitForSeconds(0.25f);
			}
		}
		
		private void ApplyWinInfo (WMWinInfo info) {
			time = 0;
			HideAllFrames();
			if (info.line > 0) {
				Sprite frame = frames[info.line - 1];
				var wins = info.symbols;
				currentLine = lines[info.line - 1];
				currentLine.enabled = true;
				for (int i = 0; i < reelsNum; i++) {
					if (i < Mathf.Abs(info.winLinesCount)) {
						winningOverlay[wins[i]].ShowFrame(frame);
					}
				}
			} else {
				Sprite frame = frames[1];
				for (int i = 0; i < symbols.Count; i++) {
					if (symbols[i] == 13) {
						winningOverlay[i].ShowFrame(frame);
					}
				}
			}
		}
		
		/// <summary>
		/// full also stops the overlay animations and lowers their sort order; otherwise only the
		/// frames are removed and the win clips keep playing.
		/// </summary>
		void HideAllFrames (bool full = false) {
			if (currentLine != null) {
				currentLine.enabled = false;
				currentLine = null;
			}
			foreach(SpriteRenderer line in lines) {
				line.enabled = false;
			}
			foreach(WinningIcon icon in winningOverlay) {
				if (full) {
					icon.Hide();
				}
				else {
					icon.HideFrame();
				}
			}
		}
	}
}
