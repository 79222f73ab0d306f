/*
 * Drives the visuals and sounds around a 5x3 reel grid: payline sprites, per-cell win overlays and
 * frames, the info box text, and a free-spin mode triggered by symbols 10-12. A spin starts at
 * SpinStartMessage, which spends a free spin. WinSymbolsMessage snapshots the reels. Each
 * WinMessage animates one win, adds its amount to totalScore and queues it so Update can cycle the
 * win frames every second. ShowWinLinesCompletedMessage then awards free spins and runs PostSpin,
 * which plays the free-spin intro or outro and sets GameState.CurrentGame.IsDone. The freespin,
 * first and last fields carry free-spin mode between these calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnitySlot;

namespace Columbus
{
	public class ReelsDecor : MonoBehaviour
	{
		/// <summary>
		/// Each reel holds rowsNum consecutive entries of ReelSymbols, and winningOverlay uses the
		/// same cell indexing.
		/// </summary>
		private const Int32 reelsNum = 5;
		private const Int32 rowsNum = 3;
		
		[SerializeField] private GameObject[] linesPl;
		[SerializeField] private UILabel centerCresditsWordLabel;
		[SerializeField] private WordEnding creditsWord;

		private SpriteRenderer currentLine;
		[SerializeField]
		private SpriteRenderer[] lines;
		[SerializeField]
		private Sprite[] frames;
		[SerializeField]
		private WinningIcon[] winningOverlay;
		[SerializeField]
		private Sprite[] wildSprites;
		private RewardInfo rewardInfo = new RewardInfo();

		private Boolean timerActive;
		/// <summary>
		/// Index into winLinesInfo of the win currently framed; -1 means none, so the first
		/// WinMessage raises it to 0.
		/// </summary>
		private Int32 currentInfoIndex = -1;
		private List<WMWinInfo> winLinesInfo = new List<WMWinInfo>();
		/// <summary>
		/// Seconds since the last frame change; Update moves to the next queued win when this
		/// reaches timer, one second.
		/// </summary>
		private Single time;
		private Single timer = 1f;
		private CurrentSlotInfo slotInfo;

		[SerializeField] private UILabel infobox;
		[SerializeField] private GameObject topObject;
		[SerializeField] private GameObject centerInfoObject;
		[SerializeField] private GameObject centerInfoTextObject;
		[SerializeField] private GameObject centerWinTextObject;
		[SerializeField] private UILabel bigWin;
		/// <summary>
		/// Copy of ReelSymbols taken in WinSymbolsMessage, used by CloseFreeSpinMessage to redraw
		/// the grid as it was then.
		/// </summary>
		private List<Int32> symbols = new List<Int32>();
		/// <summary>
		/// Free spins left; first marks the spin that awarded spins from zero, last marks the spin
		/// that used the final free spin.
		/// </summary>
		private Int32 freespin;
		private Int32 oldFreespin;
		private Int32 freespinFullCount;
		private Boolean first;
		private Boolean last;
		
		/// <summary>
		/// Sum of win amounts; kept across free spins and cleared after a normal spin or after the
		/// end-of-free-game display.
		/// </summary>
		private UInt64 totalScore;
		
		[SerializeField] private String goodLuckText;
		[SerializeField] private String creditsWonText;
		[SerializeField] private String placeYourBetText;
		[SerializeField] private String freespinOfText;
		
		[SerializeField] private GameObject transparentBack;

		/// <summary>
		/// Leaves free-spin mode at once: stops coroutines and invokes, clears win cycling and
		/// totals, restores the normal icons and marks the game done.
		/// </summary>
		private void CloseFreeSpinMessage()
		{
			infobox.text = goodLuckText;
			
			freespin = 0;

			first = false;
			last = false;

			CommonHelper.SlotMenuInfoBar.Win = 0;

			StopAllCoroutines();
			CancelInvoke();
			HideAllFrames(true);
		
			infoList = null;
			currentInfoIndex = -1;
			winLinesInfo = new List<WMWinInfo>();
			timerActive = false;
			time = 0;
			totalScore = 0;
			transparentBack.SetActive(false);
			
			// The saved snapshot is placed in ReelSymbols only for the RedrawReels call, then the
			// live list is put back.
			CommonHelper.SlotController.SlotReelsManager.FillIcons(slotInfo.icons);
			List<Int32> currentSymbols = GameState.CurrentGame.ReelSymbols;
			GameState.CurrentGame.ReelSymbols = symbols;
			CommonHelper.SlotController.SlotReelsManager.RedrawReels();
			GameState.CurrentGame.ReelSymbols = currentSymbols; 
			
			topObject.SetActive(false);
			centerInfoObject.SetActive(false);
			centerInfoTextObject.SetActive(false);
			centerWinTextObject.SetActive(false);
			bigWin.text = String.Empty;
			freespinFullCount = 0;
			symbols = new List<Int32>();

			GameState.CurrentGame.IsDone = true;
		}

		private void Start()
		{
			GameObject container = GameObject.FindGameObjectWithTag("SlotContainer");
			slotInfo = container.GetComponent<CurrentSlotInfo>();

			HideAllFrames(true);
		}
		
		private void SpinMessage()
		{
			Reset();
			// During free spins and on the last one the counter text set at spin start is kept.
			if (freespin <= 0 && !last)
			{
				infobox.text = goodLuckText;
			}
			SoundManager.Instance.Stop("risk:wait");
			CommonHelper.SlotMenuInfoBar.Win = totalScore;
		}
		
		public void StopReelMessage(Int32 key)
		{
			Boolean scatterOnReels = true;
			// Reel i holds ReelSymbols[3i..3i+2]. scatterOnReels stays true only if reel key and every
			// second reel below it show a symbol 10-12. For example, key 4 checks reels 4, 2 and
			// 0.
			for (Int32 i = key; scatterOnReels && i >= 0; i -= 2)
			{
				scatterOnReels = GameState.CurrentGame.ReelSymbols.GetRange(rowsNum * i, rowsNum).Any((Int32 x) => x > 9
				                                                                             && x < 13);
			}
			// Example: key 4 with a 10-12 symbol on reels 0, 2 and 4 plays "scatter:4"; a miss on
			// any of them plays "reel:stop".
			String clipName = "reel:stop";
			if (scatterOnReels)
			{
				clipName = "scatter:" + key;
			}
			SoundManager.Instance.Play(clipName);
		}
		
		private void MaxBetMessage()
		{
			StartCoroutine(ShowGameLines(false));
		}
		
		private void LinesMessage(Int32 delta)
		{
			StartCoroutine(ShowGameLines(true));
		}
		
		/// <summary>
		/// Reads the line count only after the frame ends; line sprites appear only when showLines
		/// is true, while linesPl objects always follow the count, so linesPl must be at least as
		/// long as lines.
		/// </summary>
		private IEnumerator ShowGameLines(Boolean showLines)
		{
			yield return new WaitForEndOfFrame();
			Int32 count = GameState.CurrentGame.Lines;
			for (Int32 i = 0; i < lines.Length; i++)
			{
				lines[i].enabled = i < count && showLines;
				linesPl[i].SetActive(i < count);
			}
		}
		
		/// <summary>
		/// Uses the first 12 base icons with slots 9-11 replaced by wildSprites; needs at least 12
		/// icons and 3 wild sprites.
		/// </summary>
		private void SetWildIcon()
		{
			Sprite[] sprites = new Sprite[12];
			Array.Copy(slotInfo.icons, sprites, 12);
			sprites[9] = wildSprites[0];
			sprites[10] = wildSprites[1];
			sprites[11] = wildSprites[2];
			CommonHelper.SlotController.SlotReelsManager.FillIcons(sprites);
		}
		
		private List<WMWinInfo> infoList;
		/// <summary>
		/// Hides frames but leaves overlays running, stores the list and copies the reel symbols
		/// for the later redraw.
		/// </summary>
		public void WinSymbolsMessage(List<WMWinInfo> infoList)
		{
			HideAllFrames(false);
			
			this.infoList = infoList;
			symbols.Clear();
			symbols.AddRange(GameState.CurrentGame.ReelSymbols);
		}

		/// <summary>
		/// info.symbols holds cell indices into ReelSymbols; only the first |winLinesCount| of
		/// them, at most reelsNum, are animated and shown. A scatter win, winLinesCount 0 with a
		/// ScatterScore, animates every 10-12 cell.
		/// </summary>
		private void PlayWinAnimation(WMWinInfo info)
		{
			for (Int32 i = 0; i < reelsNum; i++)
			{
				if (i < Mathf.Abs(info.winLinesCount))
				{
					Int32 index = info.symbols[i];
					Int32 symbol = GameState.CurrentGame.ReelSymbols[index];
					winningOverlay[index].PlayWinClip(symbol, freespin > 0 || last);
					winningOverlay[index].Show();
				}
			}
			
			//if scatter
			if (info.winLinesCount == 0 && GameState.FreeGame.ScatterScore > 0)
			{
				for (Int32 i = 0; i < GameState.CurrentGame.ReelSymbols.Count; i++)
				{
					Int32 symbol = GameState.CurrentGame.ReelSymbols[i];
					if (symbol > 9 && symbol < 13)
					{
						winningOverlay[i].PlayWinClip(symbol, freespin > 0 || last);
					}
				}
			}
			infoList = null;
		}

		public void WinMessage(WMWinInfo info)
		{
			PlayWinAnimation(info);
			
			timerActive = true;
			transparentBack.SetActive(true);
			winLinesInfo.Add(info);
			// Starts at -1, so the first win gets index 0, the slot it was just added at.
			currentInfoIndex++;
			if (info.amount > 0)
			{
				totalScore += info.amount;
				infobox.text = String.Format(creditsWonText, StringUtil.FormatMoney(info.amount), 
				                                  creditsWord.GetAgreedWord(info.amount));
				CommonHelper.SlotMenuInfoBar.Win = totalScore;
			}
			ApplyWinInfo(info);
			// Clip number is the absolute win count, so a scatter win plays "win:0".
			SoundManager.Instance.Play("win:" + Mathf.Abs(info.winLinesCount));
		}

		private void Update()
		{
			// Cycles the queued wins: with three wins the framed index goes 0, 1, 2, 0 each time
			// timer elapses; ApplyWinInfo resets time.
			Int32 count = winLinesInfo.Count;
			if (count > 0)
			{
				time += Time.deltaTime;
				if (time >= timer)
				{
					time = 0f;
					currentInfoIndex++;
					currentInfoIndex %= count;
					ApplyWinInfo(winLinesInfo[currentInfoIndex]);
				}
			}
		}

		/// <summary>
		/// Three or more cells showing 10-12 anywhere add 10 spins. Example: the final free spin
		/// lands three, so freespin goes 0 to 10 and first and last are both cleared; no intro or
		/// outro plays, full count becomes 20, and the next spin start shows 11 of 20.
		/// </summary>
		private void CalcFreeSpinCount()
		{
			Int32 count = GameState.CurrentGame.ReelSymbols.Count(x => x > 9 && x < 13);
			Int32 add = count >= 3 ? 10 : 0;
			first = freespin == 0 && add > 0;
			freespin += add;
			freespinFullCount += add;
			if(last && first)
				last = first = false;
		}

		/// <summary>
		/// Swaps in wild icons, shows the center info text for 2.5 s, then the top object, and
		/// holds 2 s more.
		/// </summary>
		private IEnumerator FirstFreeSpinAnimation()
		{
			SoundManager.Instance.Play("freespin:start");
			SetWildIcon();
			centerInfoTextObject.SetActive(true);
			centerWinTextObject.SetActive(false);
			centerInfoObject.SetActive(true);
			yield return new WaitForSeconds(2.5f);
			centerInfoObject.SetActive(false);
		
			topObject.SetActive(true);
			yield return new WaitForSeconds(2f);
		}
		/// <summary>
		/// Restores normal icons, shows totalScore with an agreeing credits word for 3 s, then
		/// clears the total and full count.
		/// </summary>
		private IEnumerator AnimateEndFreeGame()
		{
			SoundManager.Instance.Play("freespin:end");
			CommonHelper.SlotController.SlotReelsManager.FillIcons(slotInfo.icons);
			CommonHelper.SlotController.SlotReelsManager.RedrawReels();
			Reset();
			bigWin.text = StringUtil.FormatMoney(totalScore);
			centerCresditsWordLabel.text = creditsWord.GetAgreedWord(totalScore);
			centerInfoTextObject.SetActive(false);
			centerInfoObject.SetActive(true);
			centerWinTextObject.SetActive(true);
			yield return new WaitForSeconds(3f);
			topObject.SetActive(false);
			centerInfoObject.SetActive(false);
			bigWin.text = String.Empty;
			freespinFullCount = 0;
			totalScore = 0;
		}

		/// <summary>
		/// On the spin that started free spins plays the intro; on the spin that ended them clears
		/// last before the outro so it plays once. Either way ends with a one second pause.
		/// </summary>
		private IEnumerator FreeSpin()
		{
			if (first && !last)
			{
				yield return StartCoroutine(FirstFreeSpinAnimation());
			}
			else
			{
				List<Int32> sym = new List<Int32>(GameState.CurrentGame.ReelSymbols);
				List<Int32> freelines = new List<Int32>(GameState.FreeGame.FreeLines);
				Boolean currentLast = last;
				if(currentLast)
					last = false;
				if (currentLast)
				{
					yield return StartCoroutine(AnimateEndFreeGame());
				}
			}
			yield return new WaitForSeconds(1f);
		}

		private void OnEnable()
		{
			Reset();
			infobox.text = goodLuckText;

			StartCoroutine(PostEnable());
			SoundManager.Instance.Stop("risk:wait");
		}

		/// <summary>
		/// Waits two frame ends before showing linesPl for the current line count.
		/// </summary>
		private IEnumerator PostEnable()
		{
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			Int32 count = GameState.CurrentGame.Lines;
			for (Int32 i = 0; i < linesPl.Length; i++)
			{
				linesPl[i].SetActive(i < count);
			}
		}

		/// <summary>
		/// Clears win cycling and hides overlays fully; totalScore and free-spin state are left
		/// untouched.
		/// </summary>
		private void Reset()
		{
			timerActive = false;
			currentInfoIndex = -1;
			winLinesInfo = new List<WMWinInfo>();
			HideAllFrames(true);
			transparentBack.SetActive(false);
		}

		private void SpinStartMessage()
		{
			// Saved before the decrement so ReturnFreeSpinValueBeforeDisconnect can undo it.
			oldFreespin = freespin;
			Reset();
			if (freespin > 0)
			{
				freespin--;
				if(freespin == 0)
					last = true;
				// Arguments are the spin number and total; with 10 awarded, the first free spin
				// passes 1 and 10.
				infobox.text = String.Format(freespinOfText, freespinFullCount - freespin, freespinFullCount);
			}
			else
			{
				infobox.text = goodLuckText;
			}
		}

		public void ShowWinLinesCompletedMessage()
		{

			if (totalScore > 0)
			{
				infobox.text = String.Format(creditsWonText, StringUtil.FormatMoney(totalScore),
				                                  creditsWord.GetAgreedWord(totalScore));
			}
			// Runs before PostSpin so PostSpin sees the updated freespin, first and last.
			CalcFreeSpinCount();
			StartCoroutine(PostSpin());
		}
	
		public void ReturnFreeSpinValueBeforeDisconnect()
		{
			freespin = oldFreespin;
		}

		private IEnumerator PostSpin()
		{
			// IsDone stays false until any free-spin animation finishes; the one second pause
			// first lets a win show.
			GameState.CurrentGame.IsDone = false;

			if (GameState.CurrentGame.WinLinesLength.Count > 0 || GameState.FreeGame.ScatterScore > 0)
			{
				yield return new WaitForSeconds(1);
			}
		
			if (freespin > 0 || last)
			{
				HideAllFrames(true);
				winLinesInfo.Clear();
				CommonHelper.SlotController.SlotLinesManager.ResetState();
				StartCoroutine(OverrideInfoBar());
				yield return StartCoroutine(FreeSpin());
			}
			else
			{
				// Outside free spins the total is dropped after each spin; during them it keeps
				// growing for the end display.
				totalScore = 0;
				if (GameState.CurrentGame.WinLines.Count == 0)
				{
					infobox.text = placeYourBetText;
				}
			}
			GameState.CurrentGame.IsDone = true;
		}

		private IEnumerator OverrideInfoBar()
		{
			// Sets the info bar win once the current frame has ended.
			yield return new WaitForEndOfFrame();
			CommonHelper.SlotMenuInfoBar.Win = totalScore;
		}

		/// <summary>
		/// Frames one win: a positive line shows lines[line-1] and frames[line-1] on its winning
		/// cells; otherwise every 10-12 cell gets frames[1]. Resetting time restarts the cycle
		/// interval.
		/// </summary>
		private void ApplyWinInfo(WMWinInfo info)
		{
			time = 0f;
			HideAllFrames(false);
			if (info.line > 0)
			{
				Sprite sprite = frames[info.line - 1];
				int[] symbols = info.symbols;
				currentLine = lines[info.line - 1];
				currentLine.enabled = true;
				for (Int32 i = 0; i < reelsNum; i++)
				{
					if (i < Mathf.Abs(info.winLinesCount))
					{
						winningOverlay[symbols[i]].ShowFrame(sprite);
					}
				}
			}
			else
			{
				Sprite overlayWinFrame = frames[1];
				
				for (Int32 i = 0; i < GameState.CurrentGame.ReelSymbols.Count; i++)
				{
					Int32 symbol = GameState.CurrentGame.ReelSymbols[i];
					if (symbol == 10 || symbol == 11 || symbol == 12)
					{
						winningOverlay[i].ShowFrame(overlayWinFrame);
					}
				}
			}
		}

		/// <summary>
		/// Turns off every line sprite; full also stops and clears the overlays, otherwise only
		/// their frames go.
		/// </summary>
		private void HideAllFrames(Boolean full = false)
		{
			if (currentLine != null)
			{
				currentLine.enabled = false;
				currentLine = null;
			}
			foreach (SpriteRenderer line in lines)
			{
				line.enabled = false;
			}
			foreach (WinningIcon overlay in winningOverlay)
			{
				if (full)
				{
					overlay.Hide();
				}
				else
				{
					overlay.HideFrame();
				}
			}
		}
	}
}
