/*
 * Drives the info panel beside the reels, which switches between four children: a common info
 * sprite, a win-line breakdown, a take-or-risk prompt and a bet prompt. Game messages choose the
 * state. SpinMessage shows a random tip, while WinMessage shows one winning line's icons, number
 * and amount. For the last win line it waits a second, then shows either a bonus notice or the
 * take-or-risk prompt. Showing a bonus notice sets a flag, so the next enable goes straight to
 * take-or-risk when there is a win. Each state change turns the other children off first, leaving
 * one active.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnitySlot;

namespace Pirate
{
    public class InfoBoxMain : MonoBehaviour
    {
        private const int reelsNum = 5;

        private const int rowsNum = 3;

        [SerializeField]
        private GameObject infoCommon;

        [SerializeField]
        private GameObject infoWin;

        [SerializeField]
        private GameObject infoRisk;

        [SerializeField]
        private GameObject infoBet;

        [SerializeField]
        private SpriteRenderer infoCommonRenderer;

        [SerializeField]
        private Sprite wildCardInfoSprite;

        [SerializeField]
        private Sprite barrelIconInfoSprite;

        [SerializeField]
        private Sprite chestIconInfoSprite;

        [SerializeField]
        private Sprite barrelBonusInfoSprite;

        [SerializeField]
        private Sprite chestBonusInfoSprite;

        [SerializeField]
        private UITable winLineTable;

        [SerializeField]
        private UI2DSprite[] iconPlaces;

        [SerializeField]
        private Sprite[] icons;

        [SerializeField]
        private UILabel lineNumberLabel;

        [SerializeField]
        private UILabel lineScoreLabel;

        /// <summary>
        /// Set whenever a bonus notice is shown. OnEnable clears it only when the total win is
        /// positive, and then shows take-or-risk instead of the bet prompt.
        /// </summary>
        private bool bonus;

        /// <summary>
        /// Found through the SlotContainer tag in Start, so WinMessage has to arrive after Start.
        /// </summary>
        private CurrentSlotInfo slotInfo;

        void Start()
        {
            this.ResetState();

            this.ShowInfo();

            GameObject go = GameObject.FindGameObjectWithTag("SlotContainer");

            slotInfo = go.GetComponent<CurrentSlotInfo>();
        }

        private void OnEnable()
        {
            if (bonus && GameState.CurrentGame.TotalWinScore > 0)
            {
                ShowTakeOrWin();
                bonus = false;
            }
            else
            {
                this.ResetState();

                infoBet.SetActive(true);
            }
        }

        /// <summary>
        /// Game dispatched message
        /// </summary>
        public void SpinMessage()
        {
            ShowInfo();
        }

        public void WinMessage(WMWinInfo info)
        {
            List<int> winLinesToShow = new List<int>();

            // linesIndex holds one bitmask per line, looked up by line number minus one. Bit i set
            // means symbol position i is on the line, across 15 positions: mask 21 (binary 10101)
            // gives positions 0, 2 and 4.
            int lineMask = slotInfo.linesIndex[info.line - 1];

            for (int i = 0; i < 15; ++i)
            {
                if ((((1 << i) & lineMask) != 0))
                {
                    winLinesToShow.Add(i);
                }
            }

            // The line's place among the win lines gives its length, and the sign of the length
            // tells the direction.
            int winIndex = GameState.CurrentGame.WinLines.ToList().IndexOf(info.line);

            int length = GameState.CurrentGame.WinLinesLength[winIndex];

            // A negative length means the win counts from the other end, so the positions are
            // reversed and icon places are filled from the last one backwards.
            if (length < 0)
            {
                winLinesToShow.Reverse();
            }

            for (int li = 0; li < iconPlaces.Length; li++)
            {
                // With 5 places and length -3, li 0, 1 and 2 fill places 4, 3 and 2, which stay
                // visible, while places 1 and 0 are hidden. winLinesToShow needs at least
                // iconPlaces.Length entries.
                var iconPlace = iconPlaces[length > 0 ? li : iconPlaces.Length - 1 - li];
                var icon =
                    icons[GameState.CurrentGame.ReelSymbols[winLinesToShow[li]] - 1];

                iconPlace.sprite2D = icon;

                if (li < Mathf.Abs(length))
                {
                    iconPlace.gameObject.SetActive(true);
                }
                else
                {
                    iconPlace.gameObject.SetActive(false);
                }
            }

            this.lineNumberLabel.text = info.line.ToString();

            this.lineScoreLabel.text = StringUtil.FormatMoney(info.amount);

            this.infoRisk.SetActive(false);
            this.infoCommon.SetActive(false);
            this.infoBet.SetActive(false);
            this.infoWin.SetActive(true);

            // The table is laid out again because its children changed visibility.
            this.winLineTable.Reposition();

            // Only the last win line leads to the follow-up prompt.
            var last = winIndex == (GameState.CurrentGame.WinLines.Count - 1);

            this.StartCoroutine(this.ShowWinLinesInfo(info, last));
        }

        /// <summary>
        /// StopAllCoroutines in ShowInfo and ShowTakeOrWin cancels this wait, so a new spin within
        /// the second stops the follow-up.
        /// </summary>
        private IEnumerator ShowWinLinesInfo(WMWinInfo info, bool last)
        {
            yield return new WaitForSeconds(1f);

            if (last)
            {
                //if win line affected by any special (like superbarrel) show this info
                if (GameState.CurrentGame.CurrentSuperGames.Count > 0)
                {
                    this.bonus = true;
                    this.ShowBonus();
                }
                else
                {
                    this.ShowTakeOrWin();
                }
            }
        }

        private void ShowBonus()
        {
            this.ResetState();

            // Only the first super game decides the notice, and any keyword other than
            // superBarrels shows the chest notice.
            if (GameState.CurrentGame.CurrentSuperGames[0].Keyword == "superBarrels")
            {
                this.infoCommonRenderer.sprite = this.barrelBonusInfoSprite;
            }
            else
            {
                this.infoCommonRenderer.sprite = this.chestBonusInfoSprite;
            }

            this.infoCommon.SetActive(true);
        }

        /// <summary>
        /// When there are win lines this does nothing, and the follow-up comes from
        /// ShowWinLinesInfo instead.
        /// </summary>
        private void SpinCompleteMessage()
        {
            // situation like freespin or double only - no win lines but money changed
            if (GameState.CurrentGame.WinLines.Count == 0)
            {
                // but superbonus might occur
                if (GameState.CurrentGame.CurrentSuperGames.Count > 0)
                {
                    this.bonus = true;
                    this.ShowBonus();
                }
                else
                {
                    this.ResetState();

                    infoBet.SetActive(true);
                }
            }
        }

        private void ShowTakeOrWin()
        {
            this.ResetState();
            this.infoRisk.SetActive(true);
            this.StopAllCoroutines();
        }

        private void ShowInfo()
        {
            this.ResetState();

            // The integer Random.Range excludes its upper bound, so 0, 1 and 2 each pick one tip.
            switch (Random.Range(0, 3))
            {
                case 0:
                    this.infoCommonRenderer.sprite = this.wildCardInfoSprite;
                    break;
                case 1:
                    this.infoCommonRenderer.sprite = this.barrelIconInfoSprite;
                    break;
                case 2:
                    this.infoCommonRenderer.sprite = this.chestIconInfoSprite;
                    break;
            }

            this.infoCommon.SetActive(true);
            this.StopAllCoroutines();
        }

        private void ResetState()
        {
            this.infoRisk.SetActive(false);
            this.infoWin.SetActive(false);
            this.infoCommon.SetActive(false);
            this.infoBet.SetActive(false);
        }
    }
}
