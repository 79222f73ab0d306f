/*
 * Presents results on a five-reel, three-row grid whose ReelSymbols list holds reel k's cells at
 * indexes 3k to 3k+2. SpinStartMessage counts down free spins and StopReelMessage plays stop
 * sounds. Each WinMessage frames one win, adds its amount to totalScore and queues it for Update,
 * which cycles through the wins once a second. ShowWinLinesCompletedMessage turns scatters into
 * free spins and runs PostSpin, which starts or ends the free games, swaps the wild icons and
 * backgrounds and shows the total. freespin, first, last and totalScore carry across spins.
 */
using Sharky;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnitySlot;
using UnityEngine;

namespace SecretElixir
{
    public class ReelsDecor : MonoBehaviour
    {
        /// <summary>
        /// Symbol id of the scatter; CalcFreeSpinCount also awards this same number of free spins.
        /// </summary>
        private const int SCATTER = 12;
        private const int REELS_NUM = 5;
        private const int ROWS_NUM = 3;

        [SerializeField]
        GameObject[] linesPl;

        //Обычный фон
        [SerializeField]
        GameObject foreground;
        //Фон для бесплатных игр
        [SerializeField]
        GameObject foreground_f;

        [SerializeField]
        MultiplierReel lastReel;

        [SerializeField]
        SpriteRenderer[] lines;

        [SerializeField]
        Sprite[] frames;

        [SerializeField]
        WinningIcon[] winningOverlay;

        [SerializeField]
        LineScore lineScoreObject;

        [SerializeField]
        GameObject transparentBack;

        bool timerActive = false;

        float time;

        /// <summary>
        /// Starts at -1 before any win, so the first WinMessage moves it to 0.
        /// </summary>
        int currentInfoIndex = -1;

        CurrentSlotInfo slotInfo;

        [SerializeField]
        UILabel infobox;

        [SerializeField]
        GameObject bigWinObject;

        [SerializeField]
        UILabel bigWin;

        [SerializeField]
        UILabel bigWinCreditsLabel;

        int freespin = 0;

        /// <summary>
        /// Value before the latest decrement, which ReturnFreeSpinValueBeforeDisconnect restores.
        /// </summary>
        int oldFreespin;

        /// <summary>
        /// Total awarded in the current free games, shown as the second number of freespinOfText.
        /// </summary>
        int freespinFullCount = 0;

        /// <summary>
        /// first is set only when spins are awarded while none remained. last runs from
        /// SpinStartMessage reaching zero until FreeSpin plays the ending.
        /// </summary>
        bool first;
        bool last;

        /// <summary>
        /// Sum of win amounts, kept across free spins and cleared after a regular spin or after the
        /// end-of-free-game panel.
        /// </summary>
        ulong totalScore = 0;

        [SerializeField]
        string goodLuckText;

        [SerializeField]
        string creditsWonText;

        [SerializeField]
        string placeYourBetText;

        [SerializeField]
        string freespinOfText;

        [SerializeField]
        WordEnding creditsAgreed;

        SpriteRenderer currentLine;

        [SerializeField]
        Sprite[] wildSprites;
       
        List<WMWinInfo> winLinesInfo = new List<WMWinInfo>();

        /// <summary>
        /// Seconds each queued win stays on screen before Update shows the next one.
        /// </summary>
        float timer = 1f;

        private List<WMWinInfo> infoList;
        private List<int> symbols = new List<int>();

        void Start()
        {
            GameObject container = GameObject.FindGameObjectWithTag("SlotContainer");

            slotInfo = container.GetComponent<CurrentSlotInfo>();

            HideAllFrames(true);

            bigWinObject.SetActive(false);
        }

        void SetWildIcon()
        {
            foreground.SetActive(false);
            foreground_f.SetActive(true);
            Sprite[] wilds = new Sprite[24];

            // Array.Copy throws if slotInfo.icons holds fewer than 24 sprites.
            System.Array.Copy(slotInfo.icons, wilds, 24);

            for (int i = 0 ; i < wildSprites.Length ; i++)
            {
                // Wild sprite i replaces entries i and SCATTER + i. With two wild sprites, entries
                // 0, 1, 12 and 13 change.
                wilds[i] = wilds[SCATTER + i] = wildSprites[i];
            }
            CommonHelper.SlotController.SlotReelsManager.FillIcons(wilds);
        }

        void ResetSlotIcons()
        {
            foreground.SetActive(true);
            foreground_f.SetActive(false);
            CommonHelper.SlotController.SlotReelsManager.FillIcons(slotInfo.icons);
            // Only this path redraws the reels; SetWildIcon just refills the icon set.
            CommonHelper.SlotController.SlotReelsManager.RedrawReels();
        }

        public void StopReelMessage(int key)
        {
            // key is the reel index, so reel 2 checks cells 6 to 8.
            bool isScatter = GameState.CurrentGame.ReelSymbols
                .GetRange(ROWS_NUM * key, ROWS_NUM).Count(x => x == SCATTER) > 0;

            SoundManager.Instance.Play(isScatter ? "scatter:" + key.ToString() : "reel:stop");
        }

        void SpinMessage()
        {
            Reset();

            // Skipped during free games, including the final one, whose text comes from
            // SpinStartMessage.
            if (freespin <= 0 && !last)
            {
                infobox.text = goodLuckText;
            }

            SoundManager.Instance.Stop("risk:wait");
				    
            CommonHelper.SlotMenuInfoBar.Win = totalScore;
        }

        void MaxBetMessage()
        {
            // Keeps linesPl in step with the line count but hides the line sprites; LinesMessage
            // shows them.
            StartCoroutine(ShowGameLines(false));
        }

        void LinesMessage(int delta)
        {
            StartCoroutine(ShowGameLines(true));
        }

        IEnumerator ShowGameLines(bool showLines)
        {
			yield return new WaitForEndOfFrame();
            int count = GameState.CurrentGame.Lines;
    			for (int k = 0; k < lines.Length; k++) 
				{
					lines [k].enabled = (k < count) && showLines;
					linesPl[k].SetActive((k < count));
				}
        }

        public void WinSymbolsMessage(List<WMWinInfo> infoList)
        {
            this.infoList = infoList;
            // Kept for the scatter branch of ApplyWinInfo. The partial hide leaves earlier
            // animations running.
            symbols = GameState.CurrentGame.ReelSymbols;
			HideAllFrames(false);
        }

        void PlayWinAnimation(WMWinInfo info)
        {
            // k iterate over the reels
            for (int k = 3; k >= 0 ; k--)
            {
                // winLinesCount can be negative, so only its size counts: -3 animates cells k = 2,
                // 1 and 0. The fifth cell is left to the bottle clip in ApplyWinInfo.
                if (k < Mathf.Abs(info.winLinesCount))
                {
                    int offset = info.symbols[k];
                    int color = GameState.CurrentGame.ReelSymbols[offset];
                    if (freespin > 0 || last)
                    {
                        winningOverlay[offset].PlayFreeGameClip(color);
                    }
                    else
                    {
                        winningOverlay[offset].PlayWinClip(color);
                    }
                    winningOverlay[offset].Show();
                }
            }
            if (info.line == 0 && GameState.FreeGame.ScatterScore > 0)
            {
                for (int i = 0; i < GameState.CurrentGame.ReelSymbols.Count; i++)
                {
                    if (GameState.CurrentGame.ReelSymbols[i] == SCATTER)
                    {
                        winningOverlay[i].PlayWinClip(GameState.CurrentGame.ReelSymbols[i]);
                    }
                }
            }
        }


        public void WinMessage(WMWinInfo info)
        {
            PlayWinAnimation(info);
            
            if (info.line != 0)
            {
                string winSound = Mathf.Abs(info.winLinesCount).ToString();
                winSound = "win:" + winSound;
                SoundManager.Instance.Play(winSound);
            }

            timerActive = true;

            winLinesInfo.Add(info);
            
            currentInfoIndex++;

            ulong currentCredits = info.amount;

            totalScore += currentCredits;

            infobox.text = string.Format(creditsWonText, StringUtil.FormatMoney(currentCredits), creditsAgreed.GetAgreedWord(currentCredits));

            CommonHelper.SlotMenuInfoBar.Win = totalScore;

            // Shows this win at once; ApplyWinInfo also resets time, so a full period runs before
            // Update switches.
            ApplyWinInfo(info);

            transparentBack.SetActive(true);			
        }

        void Update()
        {
            int count = winLinesInfo.Count;
            if (count > 0)
            {
                time += Time.deltaTime;
                if (time >= timer)
                {
                    time = 0f;

                    // When there are no symbols the tick is skipped, but time is already reset, so
                    // the next try comes a full period later.
                    if (GameState.CurrentGame.ReelSymbols.Count == 0)
                    {
                        return;
                    }

                    currentInfoIndex++;

                    // Wraps the cycle: with three wins the index goes 0, 1, 2, 0.
                    currentInfoIndex = currentInfoIndex % count;

                    ApplyWinInfo(winLinesInfo[currentInfoIndex]);
                }
            }
            
        }

        void CalcFreeSpinCount()
        {
            int count = GameState.CurrentGame.ReelSymbols.Count(i => i == SCATTER);

            // Three or more scatters award SCATTER (12) spins, and fewer award none. For example,
            // 3 scatters with freespin 0 give freespin 12 and first true.
            int newCount = count >= 3 ? SCATTER : 0;

            first = freespin == 0 && newCount > 0;

            freespin += newCount;

            freespinFullCount += newCount;

            // A retrigger on the final free spin clears both flags, so the free games continue
            // with neither ending nor intro.
            if (last && first)
            {
                last = first = false;
            }
        }


        IEnumerator FirstFreeSpinAnimation()
        {
            SoundManager.Instance.Play("freegame:start");

            SetWildIcon();

            yield return StartCoroutine(lastReel.Special());

            SoundManager.Instance.Play("freegame:music");

            yield break;
        }

        IEnumerator AnimateEndFreeGame()
        {
            SoundManager.Instance.Stop("freegame:music");

            SoundManager.Instance.Play("freegame:end");

            ResetSlotIcons();

            Reset();

            bigWinObject.SetActive(true);

            bigWin.text = StringUtil.FormatMoney(totalScore);

            bigWinCreditsLabel.text = creditsAgreed.GetAgreedWord(totalScore);

            // totalScore is cleared only after the panel has shown it.
            yield return new WaitForSeconds(3f);

            bigWin.text = string.Empty;

            bigWinObject.SetActive(false);

            freespinFullCount = 0;
            totalScore = 0;
        }

        IEnumerator FreeSpin()
        {
			// The intro plays only for a fresh award; the end branch clears last first, so it runs
			// once.
			if (first && !last)
            {
               yield return StartCoroutine(FirstFreeSpinAnimation());
            }
           else if (last)
            {
                 last = false;
                 yield return StartCoroutine(AnimateEndFreeGame());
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

        IEnumerator PostEnable()
        {
            // Lines is read after two end-of-frame waits; only linesPl follows it, and the line
            // sprites stay hidden.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            int linesCount = GameState.CurrentGame.Lines;

			for (int i = 0; i < lines.Length; i++)
			{
				linesPl[i].SetActive((i < linesCount));
			}
        }

        void Reset()
        {
            lineScoreObject.gameObject.SetActive(false);

            timerActive = false;

            currentInfoIndex = -1;

            winLinesInfo = new List<WMWinInfo>();

            HideAllFrames(true);

            transparentBack.SetActive(false);
        }

        void SpinStartMessage()
        {
            oldFreespin = freespin;

			Reset();

            if (freespin > 0)
            {
                freespin--;

                if (freespin == 0)
                {
                    last = true;
                }

                // Example: with 12 awarded, freespin goes from 12 to 11 and the text shows 1 of
                // 12. The final spin goes from 1 to 0, sets last and shows 12 of 12.
                infobox.text = string.Format(freespinOfText, freespinFullCount - freespin, freespinFullCount);
            }
            else
            {
                infobox.text = goodLuckText;
            }
        }

        public void ShowWinLinesCompletedMessage()
        {
            // Must run before PostSpin, which branches on freespin, first and last.
            CalcFreeSpinCount();
            StartCoroutine(PostSpin());
        }

        public void ReturnFreeSpinValueBeforeDisconnect()
        {
            freespin = oldFreespin;
        }

        IEnumerator PostSpin()
        {
            // Stays false for the whole post-spin sequence and becomes true only at its end.
            GameState.CurrentGame.IsDone = false;

            if (GameState.CurrentGame.WinLinesLength.Count > 0 || GameState.FreeGame.ScatterScore > 0)
            {
                yield return new WaitForSeconds(1f);
            }

            if (totalScore > 0)
            {
                infobox.text = string.Format(creditsWonText, StringUtil.FormatMoney(totalScore), creditsAgreed.GetAgreedWord(totalScore));
            }
	
            //Бесплатные игры (старт)
            if (freespin > 0 || last)
            {
                HideAllFrames(true);

                winLinesInfo.Clear();

                CommonHelper.SlotController.SlotLinesManager.ResetState();

                StartCoroutine(OverrideInfoBar());

				yield return StartCoroutine(FreeSpin());
            }
            else//Сбрасываем коэффициенты если да конца бесплатных игр
            {
                // Outside free games the total is cleared every spin; inside them it accumulates
                // until AnimateEndFreeGame.
                totalScore = 0;

                if (GameState.CurrentGame.WinLines.Count == 0)
                {
                    infobox.text = placeYourBetText;
                }
            }
            GameState.CurrentGame.IsDone = true;
            yield break;
        }

        IEnumerator OverrideInfoBar()
        {
            yield return new WaitForEndOfFrame();

            CommonHelper.SlotMenuInfoBar.Win = totalScore;
        }

        void ApplyWinInfo(WMWinInfo info)
        {
            time = 0f;

            HideAllFrames();

            if (info.line > 0)
            {
                // Lines are numbered from 1, so line n uses frames[n - 1] and lines[n - 1].
                Sprite sprite = frames[info.line - 1];
                int[] indeces = info.symbols;
                currentLine = lines[info.line - 1];
                currentLine.enabled = true;

                if (!lineScoreObject.gameObject.activeSelf)
                {
                    lineScoreObject.gameObject.SetActive(true);
                }

                lineScoreObject.Set(sprite, StringUtil.FormatMoney(info.amount), winningOverlay[indeces[0]].transform);

                // info.symbols must hold five cell indexes; the fifth is the last reel's bottle
                // cell.
                int bottleIndex = info.symbols[4];

                int color = GameState.CurrentGame.ReelSymbols[bottleIndex];

                Sprite multiplier = null;

                // Symbol 1 gets no bottle clip or multiplier. Any other id must be a key of the
                // MultiplierReel mapping, or GetIcon throws.
                if (color != 1)
                {
                    winningOverlay[bottleIndex].PlayBottleClip(color);

                    multiplier = lastReel.GetIcon(color);

                    winningOverlay[bottleIndex].ShowFrame(sprite);
                }

                for (int k = 0; k < REELS_NUM; k++)
                {
                    if (k < Mathf.Abs(info.winLinesCount))
                    {
                        // Example: a winLinesCount of 3 frames the first three cells, each with
                        // the multiplier sprite when one was found.
                        winningOverlay[indeces[k]].ShowFrame(sprite);

                        if (multiplier != null)
                        {
                            winningOverlay[indeces[k]].ShowMultiplier(multiplier);
                        }
                    }
                }

            }
            else
            {
                lineScoreObject.gameObject.SetActive(false);

                // Scatter wins use the second frame sprite on every scatter in the snapshot taken
                // by WinSymbolsMessage.
                Sprite sprite = frames[1];

                for (int i = 0; i < symbols.Count; i++)
                {
                    if (symbols[i] == SCATTER)
                    {
                        winningOverlay[i].ShowFrame(sprite);
                    }
                }
            }
        }

        void HideAllFrames(bool full = false)
        {
            currentLine = null;

            // The full hide deactivates overlays and stops their animations; the partial hide only
            // strips frames and multipliers.
            if (full)
            {
                lineScoreObject.gameObject.SetActive(false);
            }

            foreach (SpriteRenderer line in lines)
            {
                line.enabled = false;
            }
            foreach (WinningIcon icon in winningOverlay)
            {
                if (full)
                {
                    icon.Hide();
                }
                else
                {
                    icon.HideFrame();
                }
            }
        }
    }
}
