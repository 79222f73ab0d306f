/*
 * Drives the reel decorations: line markers, win frames, the per-line score label and the reel
 * sounds, in response to slot messages. WinSymbolsMessage stores the round's symbols and shades
 * every cell. Each WinMessage then animates a win, adds it to winLinesInfo and shows it through
 * ApplyWinInfo, and Update cycles through the collected wins once per second. Reset runs on spin
 * and on enable and clears that list and all frames; HideAllFrames clears the previous highlight
 * before a new one is drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnitySlot;
using UnityEngine;
using System.Linq;

namespace BigRobbery
{

	public class ReelsDecor : MonoBehaviour
	{
        /// <summary>
        /// Symbol id with extra handling: exactly two on the reels play the key2 sound, and in a
        /// line-0 win their cells get the second frame.
        /// </summary>
        const int Key = 13;

        const int reelsNum = 5;
        const int rowsNum = 3;

        [SerializeField] Sprite shadow;
        [SerializeField] GameObject[] linesPl;
        int currentInfoIndex = -1;
        List<WMWinInfo> winLinesInfo = new List<WMWinInfo>();
        float timer = 1.0f;
        SpriteRenderer currentLine;
        [SerializeField] SpriteRenderer[] lines;
        [SerializeField] Material lineMaterialBase;
        [SerializeField] Sprite[] frames;
        [SerializeField] WinningIcon[] winningOverlay;
        [SerializeField] LineScore lineScoreObject;
        bool timerActive;
        float time;
        float reelXDelta = 0.36f, reelXStart = -1.16f;

        CurrentSlotInfo slotInfo;
        List<WMWinInfo> infoList;

        void Start()
        {
            var slotContainer = GameObject.FindGameObjectWithTag("SlotContainer");
            slotInfo = slotContainer.GetComponent<CurrentSlotInfo>();


            HideAllFrames(true);
            foreach (var line in lines)
            {
                // Each line gets its own material copy so its _xMin can be set independently;
                // _xMax starts at 1000.
                line.GetComponent<SpriteRenderer>().material = new Material(lineMaterialBase);
                line.GetComponent<SpriteRenderer>().material.SetFloat("_xMax", 1000);
            }
        }

        public void StopReelMessage(int key)
        {
            SoundManager.Instance.Play("reel:stop");
            // The key is the reel index, so only the last of the five reels stops the spin loop
            // sound.
            if (key == reelsNum - 1)
                SoundManager.Instance.Stop("reel:spin");
        }

        void SpinMessage()
        {
            Reset();
            SoundManager.Instance.Stop("risk:wait");
        }

        void MaxBetMessage()
        {
            StartCoroutine(ShowGameLines(false));
        }


        void LinesMessage(int delta)
        {
            StartCoroutine(ShowGameLines(true));
        }


        IEnumerator ShowGameLines(bool showLines)
        {
            // Reads the line count only after the end of the frame. MaxBet hides every line sprite
            // but still shows markers for active lines, while LinesMessage shows both.
            yield return new WaitForEndOfFrame();
            var count = GameState.CurrentGame.Lines;
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i].enabled = i < count && showLines;
                lines[i].GetComponent<SpriteRenderer>().material.SetFloat("_xMax", 1000);
                linesPl[i].SetActive(i < count);
            }
        }

        public void WinSymbolsMessage(List<WMWinInfo> infoList)
        {
            this.infoList = infoList;
            symbols = GameState.CurrentGame.ReelSymbols;
            // Only exactly two Key symbols play key2; three or more play nothing here.
            if (symbols.Count(x => x == Key) > 1)
            {
                if (symbols.Count(x => x == Key) == 2)
                    SoundManager.Instance.Play("key2");
            }


            HideAllFrames(false);
            if (infoList.Count > 0)
            {
                // The shadow sprite goes on one overlay per symbol, so winningOverlay needs at
                // least as many entries as ReelSymbols.
                for (int i = 0; i < symbols.Count; i++)
                {
                    winningOverlay[i].ShowFrame(shadow);
                }
            }
        }

        List<int> symbols = new List<int>();

        void PlayWinAnimation(WMWinInfo info)
        {
            // The cells at the first |winLinesCount| positions of the line play their clip;
            // separately, when there are two or more Key symbols, every Key cell plays too,
            // indexed by reel-symbol position.
            for (int i = 0; i < symbols.Count; i++)
            {
                if (i < Mathf.Abs(info.winLinesCount))
                {
                    var cellIndex = info.symbols[i];
                    var symbol = GameState.CurrentGame.ReelSymbols[cellIndex];
                    winningOverlay[cellIndex].PlayWinClip(symbol);
                    winningOverlay[cellIndex].Show();
                }
                if (symbols[i] == Key)
                {
                    if (symbols.Count(x => x == Key) > 1)
                    {
                        winningOverlay[i].PlayWinClip(Key);
                        winningOverlay[i].Show();
                    }
                }
            }
        }

        public void WinMessage(WMWinInfo info)
        {
            PlayWinAnimation(info);
            timerActive = true;
            winLinesInfo.Add(info);

            if (info.line != 0)
            {
                SoundManager.Instance.Play("win:" + Mathf.Abs(info.winLinesCount).ToString());
            }


            currentInfoIndex++;
            ApplyWinInfo(info);
        }

        void Update()
        {
            var count = winLinesInfo.Count;
            if (count > 0)
            {
                time += Time.deltaTime;
                // Example: with three wins and index 2, the next tick gives 3 % 3 = 0 and wraps to
                // the first win.
                if (time >= timer)
                {
                    time = 0;
                    currentInfoIndex++;
                    currentInfoIndex = currentInfoIndex % count;
                    ApplyWinInfo(winLinesInfo[currentInfoIndex]);
                }
            }
        }


        void OnEnable()
        {
            Reset();
            StartCoroutine(PostEnable());


            SoundManager.Instance.Stop("risk:wait");
            SoundManager.Instance.Stop("bonus:background");
            SoundManager.Instance.Stop("superbonus:background");

        }

        IEnumerator PostEnable()
        {
            // Reads the line count two frames after enabling and shows markers only for active
            // lines.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            var linesCount = GameState.CurrentGame.Lines;
            for (int i = 0; i < lines.Length; i++)
            {
                linesPl[i].SetActive(i < linesCount);
            }
        }

        void Reset()
        {
            lineScoreObject.gameObject.SetActive(false);
            timerActive = false;
            currentInfoIndex = -1;
            winLinesInfo = new List<WMWinInfo>();
            HideAllFrames(true);
        }
        int spinSoundIndex;
        private void SpinStartMessage()
        {
            Reset();
            // The index is incremented before the modulo, so the first spin plays spin:start1,
            // then spin:start2, then spin:start0, and so on.
            spinSoundIndex++;
            spinSoundIndex %= 3;
            SoundManager.Instance.Play("spin:start" + spinSoundIndex);
        }

        public void ShowWinLinesCompletedMessage()
        {
            StartCoroutine(PostSpin());
        }

        IEnumerator PostSpin()
        {
            // IsDone stays false for one second when there were line wins or a free-game scatter
            // score; otherwise it is set back within the same call.
            GameState.CurrentGame.IsDone = false;
            if (GameState.CurrentGame.WinLinesLength.Count > 0 || GameState.FreeGame.ScatterScore > 0)
                yield return new WaitForSeconds(1.0f);
            GameState.CurrentGame.IsDone = true;
        }

        IEnumerator OverrideInfoBar()
        {
            yield return new WaitForEndOfFrame();
        }

        void ApplyWinInfo(WMWinInfo info)
        {
            // Resetting time restarts Update's one-second countdown, so each shown win stays up a
            // full period.
            time = 0;
            HideAllFrames(false);
            if (info.line > 0)
            {
                var frame = frames[info.line - 1];
                int[] symbols = info.symbols;
                currentLine = lines[info.line - 1];
                currentLine.enabled = true;
                if (!lineScoreObject.gameObject.activeSelf)
                {
                    lineScoreObject.gameObject.SetActive(true);
                }
                lineScoreObject.Set(frame, StringUtil.FormatMoney(info.amount), winningOverlay[symbols[0]].transform);

                for (int i = 0; i < reelsNum; i++)
                {
                    if (i < Mathf.Abs(info.winLinesCount))
                    {
                        winningOverlay[symbols[i]].ShowFrame(frame);
                    }
                }

                // Example: with winLinesCount 3, _xMin becomes -1.16 + 0.36 × 3 = -0.08;
                // HideAllFrames sets it back to -1.16.
                currentLine.GetComponent<SpriteRenderer>().material.SetFloat("_xMin", reelXStart + reelXDelta * info.winLinesCount);
            }
            else
            {
                lineScoreObject.gameObject.SetActive(false);
                // A line-0 win draws frames[1] around every Key cell and hides the score label.
                var frame = frames[1];
                for (int i = 0; i < symbols.Count; i++)
                {
                    if (symbols[i] == Key)
                    {
                        winningOverlay[i].ShowFrame(frame);
                    }
                }
            }
        }

        void HideAllFrames(bool full = false)
        {
            if (currentLine != null)
            {
                currentLine.enabled = false;
                currentLine = null;
            }
            if (full)
            {
                lineScoreObject.gameObject.SetActive(false);
            }

            foreach (var line in lines)
            {
                line.enabled = false;
                line.GetComponent<SpriteRenderer>().material.SetFloat("_xMin", reelXStart);
            }

            foreach (var icon in winningOverlay)
            {
                if (full)
                {
                    icon.Hide();
                }
                else
                    if (icon.frameRenderer.sprite != shadow)
                       icon.HideFrame(null);
            }
        }

	}
}
