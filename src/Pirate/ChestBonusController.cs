/*
 * Runs a chest-picking bonus round. On enable it copies the current reel symbols onto a row of
 * display sprites, reveals one chest per symbol equal to 10 (up to five), and lets the player pick
 * chests through Open. Each pick sends a bonus request to the server: a positive score plays the
 * win animation and allows the next pick a second later, while a zero score closes the remaining
 * chests. When lives reach zero, every chest's score animation plays and BonusEnded resets the
 * chests and hands back through bonusChanger. allChestBlocked keeps a second chest from opening
 * while a request or animation is pending.
 */
using System.Linq;
using UnityEngine;
using UnitySlot;

namespace Pirate
{
    public class ChestBonusController : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] icons;

        [SerializeField]
        private GameObject fakeReelParent;

        /// <summary>
        /// Filled from every SpriteRenderer under fakeReelParent in hierarchy order, and OnEnable
        /// assigns reel symbols in that same order.
        /// </summary>
        private SpriteRenderer[] reelIcons;

        [SerializeField]
        private Animator[] chests;

        /// <summary>
        /// chestOpened and chestPoints run parallel to chests and are created in Awake before
        /// Reset, which indexes all three.
        /// </summary>
        private bool[] chestOpened;

        private UILabel[] chestPoints;

        [SerializeField]
        private Animator pirate;

        [SerializeField]
        private BonusWinAnimation[] chestScoreAnimations;

        [SerializeField]
        private BonusChanger bonusChanger;

        /// <summary>
        /// Set when a chest is picked and cleared by UnblockAllChest, either one second after a
        /// winning pick or when the bonus ends. While it is set, Open ignores clicks.
        /// </summary>
        private bool allChestBlocked;

        /// <summary>
        /// The chest whose request was sent last. SetScore writes its label, and Update leaves it
        /// alone while the bonus score is zero.
        /// </summary>
        private int lastOpenedChestIndex;

        private bool showScoreAnimations;

        private ulong startScore;

        private void Awake()
        {
            UnblockAllChest();

            reelIcons = fakeReelParent.GetComponentsInChildren<SpriteRenderer>();

            chestOpened = new bool[chests.Length];

            chestPoints = new UILabel[chests.Length];

            for (int chestNum = 0; chestNum < chests.Length; chestNum++)
            {
                chestPoints[chestNum] = chests[chestNum].GetComponentInChildren<UILabel>();
                // Replaces any serialized entries with the component on each chest, so the array
                // needs at least as many slots as there are chests.
                chestScoreAnimations[chestNum] =
                    chests[chestNum].GetComponent<BonusWinAnimation>();
            }

            Reset();
        }

        private void PlayScoreAnimations()
        {
            showScoreAnimations = true;

            // Puts the info bar win back to the value captured in OnEnable before the per-chest
            // animations play.
            CommonHelper.SlotMenuInfoBar.Win = startScore;

            foreach (BonusWinAnimation animation in chestScoreAnimations)
            {
                animation.PlayWinAnimationMessage();
            }
        }

        private void OnEnable()
        {
            UnblockAllChest();

            this.Reset();

            int iconIndex = 0;

            var reelSymbols = GameState.CurrentGame.ReelSymbols;

            // With no reel symbols the chests stay hidden and the pirate and score setup is
            // skipped.
            if (reelSymbols.Count == 0)
            {
                return;
            }

            foreach (SpriteRenderer icon in reelIcons)
            {
                // Symbols are 1-based, so symbol 3 shows icons[2]. There must be at least as many
                // reel symbols as reel icons.
                int symbol = reelSymbols[iconIndex] - 1;

                icon.sprite = this.icons[symbol];

                iconIndex++;
            }

            // Counts symbols equal to 10 and caps the count at five, so seven such symbols reveal
            // chests 0 to 4.
            int chestCount = Mathf.Min(5, reelSymbols.Count(x => x == 10));

            for (iconIndex = 0; iconIndex < chestCount; iconIndex++)
            {
                chests[iconIndex].gameObject.SetActive(true);
                chests[iconIndex].Play("Showing");
            }

            pirate.Play("StartChestBonus");

            this.showScoreAnimations = false;

            this.startScore = CommonHelper.SlotMenuInfoBar.Win;

            for (iconIndex = 0; iconIndex < chestScoreAnimations.Length; iconIndex++)
            {
                chestScoreAnimations[iconIndex].Score = 0;
                chestScoreAnimations[iconIndex].Coef = 0;
            }
        }

        // ugly hack to show chest points one by one
        private void Update()
        {
            // Does nothing until PlayScoreAnimations sets showScoreAnimations. After that it
            // copies each opened chest's Coef into its label every frame.
            var zeroScore = GameState.BonusGame.Score == 0;

            // When the latest request scored zero, the last opened chest is skipped so its label
            // is kept. The value -1 matches no chest.
            int holdFromOverwriteValue = zeroScore ? lastOpenedChestIndex : -1;

            if (showScoreAnimations)
            {
                for (int chestIndex = 0; chestIndex < chestScoreAnimations.Length; chestIndex++)
                {
                    if (chestOpened[chestIndex] && (chestIndex != holdFromOverwriteValue))
                    {
                        chestPoints[chestIndex].text =
                            chestScoreAnimations[chestIndex].Coef.ToString();
                    }
                }
            }
        }

        private void UnblockAllChest()
        {
            allChestBlocked = false;
        }

        public void Open(Animator chest)
        {
            // The Animator passed in has to be one of chests, because its index is used for every
            // parallel array.
            int index = chests.ToList().IndexOf(chest);

            if (chestOpened[index] || allChestBlocked)
            {
                return;
            }

            lastOpenedChestIndex = index;

            // Blocking before the request means repeat clicks during the round trip are ignored.
            allChestBlocked = true;
            chestOpened[index] = true;
            
            ServerHelper.SafeBonusGameRequest(
                ()
                =>
                    {
                        SoundManager.Instance.Play("bonus:chest:open");

                        // After a win, SetScore fills the label at 0.8 s and picks reopen at 1 s.
                        // After a zero score the block stays on, and the unopened chests switch to
                        // their static animation.
                        if (GameState.BonusGame.Score > 0)
                        {
                            pirate.Play("CannonShot");
                            chest.Play("OpeningWin");
                            Invoke("SetScore", 0.8f);

                            Invoke("UnblockAllChest", 1f);
                        }
                        else
                        {
                            for (int ind = 0; ind < chestOpened.Length; ind++)
                            {
                                if (!chestOpened[ind])
                                {
                                    chests[ind].Play("StaticWithoutArrow");
                                }
                            }

                            chest.Play("OpeningLose");
                            pirate.Play("EndChestBonus");
                        }

                        // Stored for both outcomes so the final score animations have each opened
                        // chest's values.
                        chestScoreAnimations[index].Score = GameState.BonusGame.Score;
                        chestScoreAnimations[index].Coef = GameState.BonusGame.Coef;

                        // animated score
                        if (GameState.BonusGame.Lives == 0)
                        {
                            // Score animations start at 0.85 s, and the round ends one second per
                            // opened chest plus 0.9 s later, so three opened chests end at 3.9 s.
                            Invoke("PlayScoreAnimations", 0.85f);
                            int opened = chestOpened.Count(x => x);
                            Invoke("BonusEnded", opened * 1f + 0.9f);
                        }
                    },
                () =>
                    {
                        // If the request fails, pending SetScore, unblock and end invokes are
                        // cancelled and the bonus ends at once.
                        CancelInvoke();
                        BonusEnded();
                    });
        }

        private void SetScore()
        {
            SoundManager.Instance.Play("bonus:chest:win");

            // Reads lastOpenedChestIndex because a method called through Invoke cannot take
            // arguments.
            chestPoints[lastOpenedChestIndex].text = GameState.BonusGame.Coef.ToString();
        }

        private void Reset()
        {
            for (int chestIndex = 0; chestIndex < chests.Length; chestIndex++)
            {
                chests[chestIndex].gameObject.SetActive(false);

                chestOpened[chestIndex] = false;

                chestPoints[chestIndex].text = string.Empty;
            }
        }

        private void BonusEnded()
        {
            this.UnblockAllChest();

            pirate.SetTrigger("ResetChestBonus");

            this.Reset();

            bonusChanger.EndBonus();
        }
    }
}
