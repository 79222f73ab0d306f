/*
 * Runs four pick-bonus slot games end to end. A BonusWin component on each game's bonus controller
 * records the info bar's win as the bonus screen closes, so it can be compared with the server's
 * figure. Bonus works out from the pick list how many safe and door requests there should be,
 * spins, and checks the counts, the shown win and the return to the reels. Risk doubles a line win
 * on the first card and derives the expected total from the card values Round holds. The card test
 * loads two game prefabs directly and opens cards by index.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using UnitySlot;
using Xunit;
using static Game.Tests.SlotTests;
using static Game.Tests.Ui;

namespace Game.Tests
{
    /// <summary>
    /// Haunter, Keks, Monkey2 and Resident through the player's scenes: a spin, the two-stage pick
    /// bonus, the five-card risk game with the game's own cards; then the rules they rest on.
    /// </summary>
    public class Games8cTests
    {
        /// <summary>
        /// Picks is the number of first-stage picks each game allows before its door stage.
        /// </summary>
        private static readonly (string Id, int Picks)[] Games = { ("haunter", 5), ("keks", 5), ("monkey2", 5), ("resident", 4) };

        private static TestGame Enter(string id)
        {
            var game = new TestGame();
            EnterAtItsLevel(game, id);
            // The controller is searched among inactive objects too. BonusWin goes on its game
            // object, so its OnDisable runs when that object is switched off.
            Slot.SlotReelsManager.GetSlotInfo().GetComponentInChildren<MainBonusController>(true).gameObject.AddComponent<BonusWin>();
            return game;
        }

        private static ulong Number(string path) => GameObject.Find(path).GetComponent<SpriteNumber>().Value;

        /// <summary>
        /// Spins the bonus symbols with the picks' outcomes queued (the safe stage's, then the
        /// door's) and plays the bonus to its end: the picks sent, back on the reels, the win the
        /// game counted the server's.
        /// </summary>
        private static void Bonus(TestGame game, string id, int[] nines, params bool[] picks)
        {
            // Picks beyond the game's first-stage limit go to the door. For example, 6 picks in a
            // five-pick game make 5 safes and 1 door, while 2 picks make 2 safes and 0 doors.
            var doors = System.Math.Max(picks.Length - Games.Single(g => g.Id == id).Picks, 0);
            var safes = Requests(game, "/mobile/game/safe/" + id) + picks.Length - doors;
            // The requests already made are added to both expectations, so Bonus can be called
            // more than once on the same game.
            doors += Requests(game, "/mobile/game/door/" + id);
            game.Server.QueuePicks(picks);
            Spin(game, nines);
            Assert.Equal((safes, doors), (Requests(game, "/mobile/game/safe/" + id), Requests(game, "/mobile/game/door/" + id)));
            // The win the bonus screen left in the info bar must equal the server's Risk value for
            // this game.
            Assert.Equal((ulong)Server(game, id).Risk, BonusWin.Shown);
            BackToTheReels(game, id);
        }

        /// <summary>
        /// The bonus symbols five times: three lives, the first pick lost, the others and the door
        /// won.
        /// </summary>
        private static void Bonus(TestGame game, string id)
        {
            // Builds Picks + 1 outcomes with only the first one false. For five picks that is
            // false, true, true, true, true, true: five safes with the first lost, then one door
            // won.
            Bonus(game, id, FiveNines, Enumerable.Range(0, Games.Single(g => g.Id == id).Picks + 1).Select(n => n > 0).ToArray());
            Assert.True(Played(game, "move:num:bns"));
        }

        /// <summary>
        /// Doubles a line win on the first card; the result by the cards: 1 won, 0 forward, -1
        /// lost.
        /// </summary>
        private static int Risk(TestGame game, string id)
        {
            Spin(game, LineTwoWin);
            var win = Round.TotalWinScore;
            Click("DoubleButton");
            // Single requires exactly one five-card risk controller under the slot.
            var cards = Slot.GetComponentsInChildren<FiveCardsRiskController>().Single().Cards;
            Assert.True(game.RunUntil(() => cards[0].openCard));
            // The dealer's card is read only after card 0 has opened.
            var dealer = CardDescriptor.FromIndex(Round.DealerDoubleCard).IntValue;
            Click(id + "(Clone)/DoubleGame/Card1");
            Assert.True(game.RunUntil(() => cards[1].openCard, 10));
            // CompareTo gives the sign: a card above the dealer's doubles the win, an equal card
            // keeps it, and a lower card loses it. For example, 9 against a dealer's 7 gives 1,
            // and the total becomes twice the win.
            var order = CardDescriptor.FromIndex(Round.DoubleCards[1]).IntValue.CompareTo(dealer);
            Assert.Equal(order > 0 ? win * 2 : order == 0 ? win : 0, Round.TotalWinScore);
            Assert.True(Played(game, "risk:open"));
            return order;
        }

        [Fact]
        public void HaunterShowsItsWinLinesOpensCapsThenACoverAndDoublesWithItsCards()
        {
            using (var game = Enter("haunter"))
            {
                Spin(game, LineTwoWin);
                Assert.Equal("2", Text("InfoBox/WinLine/LineNumber"));
                Assert.Equal(StringUtil.FormatMoney(Round.TotalWinScore), Text("InfoBox/WinLine/LineScore"));
                Bonus(game, "haunter");
                Assert.True(Played(game, "main:win:freegame") && Played(game, "bonus:stage2:tiktak") && Played(game, "bonus:stage2:win"));
                var order = Risk(game, "haunter");
                // The cloud animator state follows the order: 2 for a win, 3 for a tie, 1 for a
                // loss.
                Assert.Equal(order > 0 ? 2 : order == 0 ? 3 : 1, GameObject.Find("DoubleGame/Man/cloudAnimator").GetComponent<Animator>().GetInteger("state"));
            }
        }

        [Fact]
        public void KeksShowsItsWinLinesOpensOvensThenABushAndDoublesWithItsCards()
        {
            using (var game = Enter("keks"))
            {
                Spin(game, LineTwoWin);
                Assert.Equal(2ul, Number("InfoBox/WinLine/LineNumber"));
                Assert.Equal(new[] { "keks_5", "keks_5", "keks_5" }, GameObject.Find("InfoBox/WinLine/Icons").GetComponentsInChildren<SpriteRenderer>().Select(icon => icon.sprite.name));
                Bonus(game, "keks");
                Assert.True(Played(game, "main:win:freegame") && Played(game, "bonus:tostage2") && Played(game, "bonus:stage2:win"));
                Risk(game, "keks");
            }
        }

        [Fact]
        public void Monkey2ShowsItsWinLinesOpensRopesThenAPlaceAndDoublesWithItsCards()
        {
            using (var game = Enter("monkey2"))
            {
                Spin(game, LineTwoWin);
                Assert.Equal(2ul, Number("InfoBox/WinLine/LineNumber"));
                Assert.True(game.RunUntil(() => Shown("InfoBox/TakeOrWin"), 2));
                Bonus(game, "monkey2");
                Assert.True(Played(game, "main:bonus:start_music") && Played(game, "bonus:hit") && Played(game, "bonus:door:win"));
                var monkeys = Slot.GetComponentsInChildren<Transform>(true).Where(t => t.name.StartsWith("monkeys"));
                // Among the objects whose names start with monkeys, including inactive ones, only
                // the first is active after the bonus.
                Assert.Equal(new[] { true, false }, monkeys.Select(monkey => monkey.gameObject.activeSelf));
                Risk(game, "monkey2");
            }
        }

        [Fact]
        public void ResidentShowsItsWinLinesOpensSafesThenADoorAndDoublesWithItsCards()
        {
            using (var game = Enter("resident"))
            {
                Spin(game, LineTwoWin);
                Assert.Equal("2", Text("InfoBox/WinLine/LineNumber"));
                Bonus(game, "resident");
                Assert.True(Played(game, "main:win:freegame") && Played(game, "bonus:usefireex") && Played(game, "bonus:stage2:win"));
                Risk(game, "resident");
            }
        }

        [Fact]
        public void ALostPickWithoutLivesEndsTheBonusInEitherStageWithTheWinShownTheServers()
        {
            foreach (var (id, picks) in Games)
            {
                using (var game = Enter(id))
                {
                    // First a win then a loss ends the bonus in the first stage, with two safes
                    // and no door. Then every first-stage pick is won and the door pick is lost.
                    // The counts build on each other because both calls use the same game.
                    Bonus(game, id, ThreeNines, true, false);
                    Bonus(game, id, ThreeNines, Enumerable.Repeat(true, picks).Append(false).ToArray());
                }
            }
        }

        [Fact]
        public void CardsShowTheirValueAndSuitOnlyWhileOpenHaunterColoursThemBySuitAndResidentMarksItsFaceCards()
        {
            using (var game = new TestGame())
            {
                // The prefabs are instantiated from Resources outside any slot, and the step lets
                // them initialise before the cards are set.
                var cards = new[] { "haunter", "resident" }.Select(id => Object.Instantiate(Resources.Load<GameObject>(id)).transform.Find("DoubleGame/Card1").GetComponent<CardController>()).ToArray();
                Engine.Step();
                // Sets the card, opens it and returns the sprite names of its parts.
                string[] Open(CardController card, int index)
                {
                    card.card = CardDescriptor.FromIndex(index);
                    card.openCard = true;
                    return card.CardParts.Select(part => part.sprite.name).ToArray();
                }
                // Each index is written as a block of 13 plus an offset. For the first game the
                // block shows in the top and bottom sprites and the offset in the centre sprite:
                // 39 + 11 gives TopCards3 and CenterBlueCards11.
                Assert.Equal(new[] { "TopCards1", "CenterYellowCards3", "BottomCards1" }, Open(cards[0], 13 + 3));
                Assert.Equal(new[] { "TopCards3", "CenterBlueCards11", "BottomCards3" }, Open(cards[0], 39 + 11));
                Assert.Equal(new[] { "Queen", "Hearts", "TopRight2CornerSprites8" }, Open(cards[1], 26 + 10));
                Assert.Equal(new[] { "Ace", "Clubs", "TopRight2CornerSprites0" }, Open(cards[1], 12));
                cards[1].ResetState();
                // After ResetState every part is disabled, so a closed card shows neither value
                // nor suit.
                Assert.All(cards[1].CardParts, part => Assert.False(part.enabled));
            }
        }
    }

    /// <summary>
    /// The win the bonus game had counted into the info bar when its screen closed.
    /// </summary>
    public sealed class BonusWin : MonoBehaviour
    {
        /// <summary>
        /// Static, so it keeps the last recorded win across games until the next bonus screen
        /// closes and overwrites it.
        /// </summary>
        public static ulong Shown;

        void OnDisable() => Shown = CommonHelper.SlotMenuInfoBar.Win;
    }
}
