/*
 * Drives the info box under the reels by showing one state object at a time. Spin panels alternate
 * while the reels turn, a win-line panel is filled from each WinMessage, and a take-or-win panel
 * appears 0.9 s after the lines of a winning spin finish. A pending delayed switch is cancelled on
 * the next spin start, on a spin after a shown win, and on disable. WinMessage lays out the
 * winning symbols and scales and shifts the icons and prize for four or five symbols.
 */
using UnitySlot;
using UnityEngine;

namespace Slots.Scripts.UI.Slots.Monkey2
{
    public class ReelsInfoBoxController : MonoBehaviour
    {
        #region State

        private enum State
        {
            Unknown = -1,

            Idle = 0,
            WinLine = 1,
            TakeOrWin,
            Rotate1,
            Rotate2,

            Count,
        }
        #endregion

        #region Inspector variables

        /// <summary>
        /// Indexed by the State values: 0 Idle, 1 WinLine, 2 TakeOrWin, 3 Rotate1, 4 Rotate2.
        /// </summary>
        [SerializeField]
        private GameObject[] stateObjects;

        [SerializeField]
        private SpriteNumber lineNumber;
        [SerializeField]
        private SpriteRenderer[] icons;
        [SerializeField]
        private Sprite[] reelIcons;
        [SerializeField]
        private Transform afterIconsTr;
        [SerializeField]
        private Transform iconsRoot;
        [SerializeField]
        private SpriteNumber winPrize;
        #endregion

        #region Members
        private State prevState;

        /// <summary>
        /// Its parity alternates Rotate1 and Rotate2 across spins.
        /// </summary>
        private int rotateStateCounter = 0;

        /// <summary>
        /// True after a winning spin, so the next SpinMessage returns the box to Idle.
        /// </summary>
        private bool afterShowWin = false;

        #endregion

        #region Public static method

        public static bool AfterBonusBoxesFlag = false;
        #endregion

        #region Monobehaviour

        void OnEnable()
        {
            SetState(State.Idle);
        }

        void Start()
        {
            SetState(State.Idle);
        }

        void OnDisable()
        {
            CancelInvoke();
        }
        #endregion

        #region Messages

        public void SpinStartMessage()
        {
            CancelInvoke("AfterWin");
            // Even counts show Rotate1 and odd counts Rotate2: the first spin gets Rotate1, the
            // second Rotate2.
            SetState((rotateStateCounter % 2 == 0) ? State.Rotate1 : State.Rotate2);
            rotateStateCounter++;
        }

        public void SpinMessage()
        {
            if (afterShowWin)
            {
                afterShowWin = false;
                CancelInvoke("AfterWin");
                SetState(State.Idle);
            }
        }

        public void ShowWinLinesCompletedMessage()
        {
            afterShowWin = GameState.CurrentGame.TotalWinScore > 0.0;
            // While a super game is pending, the box is left as it is.
            if (GameState.CurrentGame.CurrentSuperGames.Count == 0)
            {
                if (GameState.CurrentGame.TotalWinScore > 0.0)
                {
                    Invoke("AfterWin", 0.9f);
                }
                else
                {
                    SetState(State.Idle);
                }
            }
        }

        void AfterWin()
        {
            SetState(State.TakeOrWin);
        }

        public void BonusMessage()
        {
            if (GameState.CurrentGame.CurrentSuperGames.Count > 0 &&
                GameState.CurrentGame.CurrentSuperGames[0].Keyword == "freeGame")
            {
                SoundManager.Instance.Play("main:bonus:start_music");
            }
        }

        public void WinMessage(WMWinInfo info)
        {
            SetState(State.WinLine);
            lineNumber.Value = (ulong)info.line;
            winPrize.Value = info.amount;

            // A negative count reverses the icon order; its absolute value is the number of icons
            // shown, so -3 shows three icons in reverse.
            int winCount = info.winLinesCount;
            if (winCount < 0)
                winCount = -winCount;

            Vector3 prizePosition = new Vector3(0.176f, 0.0f, 0.0f);
            // With five symbols and an amount of nine or more digits, the prize moves from x 0.176
            // to 0.1.
            if (winCount == 5 && info.amount.ToString().Length >= 9)
            {
                prizePosition = new Vector3(0.1f, prizePosition.y, prizePosition.z);
            }
            winPrize.transform.localPosition = prizePosition;

            // Prize scale by symbol count: 0.9 for four, 0.8 for five, 1 otherwise; below, the
            // icons shrink further, to 0.8 and 0.7.
            Vector3 scale = Vector3.one;
            if (winCount == 4)
            {
                scale = new Vector3(0.9f, 0.9f, 1.0f);
            }
            if (winCount == 5)
            {
                scale = new Vector3(0.8f, 0.8f, 1.0f);
            }
            winPrize.transform.localScale = scale;

            Vector3 iconsScale = Vector3.one;
            if (winCount == 4)
            {
                iconsScale = new Vector3(0.8f, 0.8f, 1.0f);
            }
            if (winCount == 5)
            {
                iconsScale = new Vector3(0.7f, 0.7f, 1.0f);
            }
            iconsRoot.localScale = iconsScale;

            // Places the trailing element one icon spacing past the last shown icon, using the gap
            // between the first two icons; with three symbols it sits at icons[2] plus that gap.
            Vector3 offset = icons[1].transform.position - icons[0].transform.position;
            afterIconsTr.position = icons[winCount - 1].transform.position + offset;
            for (int i = 0; i < info.symbols.Length; ++i)
            {
                // Icons beyond the win count are hidden.
                icons[i].gameObject.SetActive((i < winCount));

                if (i >= winCount)
                    continue;

                int reel = info.symbols[i];

                // ReelSymbols values start at 1, so subtracting 1 gives the index into reelIcons.
                int icon = GameState.CurrentGame.ReelSymbols[reel] - 1;
                // For a negative count the order flips: with three symbols, i = 0 fills icons[2]
                // and i = 2 fills icons[0].
                int index = (info.winLinesCount > 0) ? i : winCount-(i+1);
                icons[index].sprite = reelIcons[icon];
            }
        }
        #endregion

        #region Methods
        private void SetState(State state)
        {
            // Activates only the object at the state's index and hides all the others.
            for (int i = 0; i < stateObjects.Length; ++i)
            {
                stateObjects[i].SetActive(i == (int)state);
            }
            prevState = state;
        }
        #endregion
    }
}
