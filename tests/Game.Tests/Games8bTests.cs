/*
 * Drives four slot games end to end through the shared SlotTests and Ui helpers. Each test enters
 * a game at its level, queues the server's reel symbols and bonus picks, and spins. It then checks
 * scene parts, played sounds, request counts and Round's win totals. Play, Bonus and Paid form one
 * chain: Play queues picks before the spin, Bonus checks the safe and door request counts and the
 * sounds, and Paid checks the paid total and returns to the reels. The garage key counter is
 * static state that the tests set and read directly.
 */
using System.Linq;
using UnityEngine;
using UnitySlot;
using Xunit;
using static Game.Tests.SlotTests;
using static Game.Tests.Ui;
using Garage = Slots.Scripts.UI.Slots.Garage;

namespace Game.Tests
{
    /// <summary>
    /// Sweet Life, Monkey, Fairy Land 2 and Garage through the player's scenes: a spin with its
    /// info box, the bonus game to its second stage and back, the risk game; then the rules they
    /// rest on.
    /// </summary>
    public class Games8bTests
    {
        /// <summary>
        /// Keeps FiveNines' 9s only in cells 0 to 3 and turns every 9 in a later cell into a 1. For
        /// example, a 9 at cell 2 stays, while a 9 at cell 4 becomes 1. Each spin on this grid adds
        /// one to the garage's double-key counter.
        /// </summary>
        private static readonly int[] TwoLocks = FiveNines.Select((s, cell) => s == 9 && cell > 3 ? 1 : s).ToArray();

        /// <summary>
        /// A new run, entered into the game at its level.
        /// </summary>
        private static TestGame Start(string id)
        {
            var game = new TestGame();
            EnterAtItsLevel(game, id);
            return game;
        }

        /// <summary>
        /// Spins on the symbols and plays the bonus game that opens to its end, the server's
        /// picks queued.
        /// </summary>
        private static void Play(TestGame game, int[] symbols, params int[] picks)
        {
            // The picks are queued before Spin so they are already waiting when the bonus game
            // that the spin opens makes its pick requests inside Spin.
            game.Server.QueuePicks(picks);
            Spin(game, symbols);
        }

        /// <summary>
        /// The bonus game made the server's picks, each its coefficient times the total bet on top
        /// of the spin's lines, and went back to the reels.
        /// </summary>
        private static void Paid(TestGame game, string id, params int[] coefs)
        {
            // Expected total is the line wins plus every coefficient times bet times lines. For
            // example, with a bet of 2 on 10 lines, coefficients 3, 0 and 5 add 8 × 20 = 160 to
            // the line wins. A zero coefficient adds nothing.
            Assert.Equal(Round.LinesScore.Values.Sum() + coefs.Sum() * Round.Bet * Round.Lines, Round.TotalWinScore);
            BackToTheReels(game, id);
        }

        /// <summary>
        /// Plays the bonus game the symbols start with the server's picks: so many safe and door
        /// picks sent, the sounds played, the win paid.
        /// </summary>
        private static void Bonus(TestGame game, string id, int[] symbols, int[] picks, int safe, int door, params string[] sounds)
        {
            Play(game, symbols, picks);
            // Requests counts every call for this game id since the run began, so these
            // expectations hold only for a run's first bonus. Comparing a tuple makes a failure
            // report both counts at once.
            Assert.Equal((safe, door), (Requests(game, "/mobile/game/safe/" + id), Requests(game, "/mobile/game/door/" + id)));
            // The clip name is the assertion message, so a missing sound names itself.
            Assert.All(sounds, clip => Assert.True(Played(game, clip), clip));
            // Every queued pick counts toward the expected win, so the picks must be exactly the
            // ones the bonus game uses.
            Paid(game, id, picks);
        }

        [Fact]
        public void SweetLifeShowsItsWinsPlaysTheBeehivesThenTheBearsAndTheBearsRedBlack()
        {
            using (var game = Start("sweetlife"))
            {
                Play(game, LineTwoWin);
                // Kept before doubling, because the double game replaces TotalWinScore with twice
                // this value or with zero.
                var win = Round.TotalWinScore;
                Assert.Equal("line_2", Part<SpriteRenderer>("InfoBox/Win/LineNumber").sprite.name);
                Assert.Equal(StringUtil.FormatMoney(win), Part<UILabel>("InfoBox/Win/LineScore").text);
                Assert.Equal("Eating", Part<Animator>("MainGame/Bear").currentStateName);

                Double(game, "DoubleGame/RedButton");
                Assert.True(Played(game, "risk:hit"));
                // The outcome is read from Round rather than fixed, so the check holds whether the
                // server's card won or lost.
                Assert.Equal(Round.IsDoubleWin ? 2 * win : 0, Round.TotalWinScore);
                Assert.True(Played(game, Round.IsDoubleWin ? "risk:win" : "risk:buzz"));
                Take(game);

                // Six picks make five safe requests and one door request. Their coefficients sum
                // to 3+0+5+2+10+4 = 24.
                Bonus(game, "sweetlife", FiveNines, new[] { 3, 0, 5, 2, 10, 4 }, 5, 1, "main:bonus:start", "bonus:buzz", "bonus:count", "bonus:door:win");
            }
        }

        [Fact]
        public void SweetLifesBearPeepsNoMoreFromTheDoorsStartToItsLoad()
        {
            using (var game = Start("sweetlife"))
            {
                // peeped is true only if some check during the spin saw the peep while exactly
                // five safe requests had been made, that is, between the last safe and the door.
                // The |= operator keeps a single such sighting from being overwritten.
                var peeped = false;
                game.Server.QueuePicks(3, 0, 5, 2, 10, 4);
                Spin(game, FiveNines, () => peeped |= Requests(game, "/mobile/game/safe/sweetlife") == 5 && Shown("Beehives/BearPeeps"));
                Assert.Equal(1, Requests(game, "/mobile/game/door/sweetlife"));
                Assert.False(peeped);
            }
        }

        [Fact]
        public void MonkeyAnimatesItsSpinsPullsTheRopesThenPicksATableAndPlaysTheFiveCards()
        {
            using (var game = Start("monkey"))
            {
                Play(game, LineTwoWin);
                var main = Part<Animator>("MainGame/Monkey");
                // Only the three spin-related triggers are kept, in the order they were set, so
                // other triggers on the animator don't disturb the sequence check.
                Assert.Equal(new[] { "StartSpin", "EndSpin", "WinMessage" }, main.setTriggers.Where(t => t == "StartSpin" || t == "EndSpin" || t == "WinMessage"));
                Assert.True(main.GetBool("helmet"));

                var win = Double(game, "DoubleGame/Card1");
                // The doubled total is mapped back to the card outcome: twice the win is Win, the
                // same win is Forward, and anything else is Lose. For example, a win of 40 reads
                // Win at 80, Forward at 40 and Lose at 0.
                var result = Round.TotalWinScore == 2 * win ? "Win" : Round.TotalWinScore == win ? "Forward" : "Lose";
                // The true argument includes inactive children, so the double animator is found
                // even while its game object is hidden.
                Assert.Contains(result, Slot.GetComponentInChildren<Monkey.DoubleAnimator>(true).GetComponent<Animator>().setTriggers);
                Take(game);

                // The first five picks go to safes and the sixth (4) to the door, 25 coefficients
                // in all.
                Bonus(game, "monkey", FiveNines, new[] { 2, 3, 1, 5, 10, 4 }, 5, 1, "main:bonus:start_music", "bonus:eat", "bonus:door:open", "bonus:door:win");
            }
        }

        [Fact]
        public void FairyLandShowsItsWinsLeadsTheFrogOverTheLeavesToTheCrocodilesAndPlaysRedBlack()
        {
            using (var game = Start("fairyland2"))
            {
                Play(game, LineTwoWin);
                // Here the info box shows the line number as a label text rather than as a sprite.
                Assert.Equal("2", Part<UILabel>("InfoBox/Win/LineNumber").text);
                Assert.Equal(StringUtil.FormatMoney(Round.TotalWinScore), Part<UILabel>("InfoBox/Win/LineScore").text);

                var win = Double(game, "DoubleGame/BlackButton");
                Assert.True(Played(game, "risk:wait"));
                Assert.Equal(Round.IsDoubleWin ? 2 * win : 0, Round.TotalWinScore);
                Take(game);

                // Seven picks make five safe requests and two door requests, so the second stage
                // takes two picks. The coefficients sum to 25.
                Bonus(game, "fairyland2", FiveNines, new[] { 2, 3, 5, 1, 10, 4, 0 }, 5, 2, "main:bonus:start", "bonus:background", "bonus:showwin",
                    "superbonus:background", "superbonus:win", "superbonus:die");
            }
        }

        [Fact]
        public void GarageShowsItsWinsCountsTwoLocksOpensTheLocksToTheCarTheBoxesAndPlaysTheFiveCards()
        {
            using (var game = Start("garage"))
            {
                Play(game, LineTwoWin);
                Assert.Equal("2", Part<UILabel>("InfoBox/WinLine/LineNumber").text);
                Assert.Equal(2, Part<Animator>("MainGame/ManFigure").GetInteger("state"));
                // The double offer appears after the win, so the test waits for it with a limit of
                // 5.
                Assert.True(game.RunUntil(() => Shown("InfoBox/Double"), 5));

                var win = Double(game, "DoubleGame/Card2");
                var result = Round.TotalWinScore == 2 * win ? "RiskWinAnimate" : Round.TotalWinScore == win ? "RiskWinForward" : "RiskLoseAnimate";
                // The risk outcome is read from the log line written for the cloud animator, which
                // ends with the animator's name and the chosen state.
                Assert.Contains(game.Log, line => line.EndsWith("DoubleCloudAnimator " + result));
                Take(game);

                // The spin is made by hand rather than through Play, so the test can wait until
                // reel 1's first cell shows its win overlay before settling.
                game.Server.QueueSymbols(TwoLocks);
                Click("SpinButton");
                Assert.True(game.RunUntil(() => GameObject.Find("Reels/Reel1/Row0").GetComponent<SpriteRenderer>().sprite.name == "9:win:overlay", 10));
                Settle(game);
                // One spin on TwoLocks adds one double key.
                Assert.Equal(1, Garage.BonusGameKeys.DoubleKeysCounter);
                Assert.True(Played(game, "main:win:iconkey2"));

                // A 9 in every cell opens the select-key stage, with one selectKey request for
                // each of the LOCKS_COUNT locks.
                Play(game, FiveNines, 3, 0, 2, 5, 1);
                Assert.Equal(Garage.BonusGameKeys.LOCKS_COUNT, Requests(game, "/mobile/game/selectKey/garage"));
                Assert.True(Played(game, "bonus:selectkey:openlock") && Played(game, "bonus:selectkey:win"));
                // The zero pick is left out here because Paid checks only the sum: 3+2+5+1 = 11
                // either way.
                Paid(game, "garage", 3, 2, 5, 1);

                // Ten symbols open the box stage. Its five picks make five selectBox requests, and
                // their non-zero coefficients 2 and 3 are paid.
                Play(game, FiveTens, 2, 0, 3, 0, 0);
                Assert.Equal(5, Requests(game, "/mobile/game/selectBox/garage"));
                var opened = Slot.SlotReelsManager.GetSlotInfo().GetComponentsInChildren<Animator>(true).Where(box => box.name.StartsWith("Opened"));
                // Only boxes in state 0 are kept, so the check counts exactly three of them and
                // ignores every other state.
                Assert.Equal(new[] { 0, 0, 0 }, opened.Select(box => box.GetInteger("state")).Where(state => state == 0));
                Assert.True(Played(game, "bonus:selectbox:open") && Played(game, "bonus:selectbox:lose"));
                Paid(game, "garage", 2, 3);
            }
        }

        [Fact]
        public void AMissEndsTheBonusGameWithItsLastLifeTheFrogsAtOnceAndMonkeysHelmetTakesOne()
        {
            // Each row gives a game, the symbols that open its bonus, and picks that end on a
            // losing zero. The safe count equals the number of picks, so the bonus must ask for no
            // pick after that zero and never reach the door.
            foreach (var (id, symbols, picks, safe) in new[]
            {
                ("sweetlife", ThreeNines, new[] { 0 }, 1),
                ("sweetlife", FiveNines, new[] { 0, 2, 0, 0 }, 4),
                ("monkey", ThreeNines, new[] { 0, 2, 0 }, 3),
                ("fairyland2", FiveNines, new[] { 2, 0 }, 2)
            })
            {
                using (var game = Start(id))
                {
                    // No sounds are passed, so the sound check in Bonus passes on the empty list.
                    Bonus(game, id, symbols, picks, safe, 0);
                }
            }
        }

        [Fact]
        public void TwoLocksCountADoubleKeyAndNineGiveTheSuperKeyWhosePickWinsAndSpendsThem()
        {
            using (var game = Start("garage"))
            {
                // Set directly to 7 so that two spins on TwoLocks bring it to 9, where the super
                // key is offered.
                Garage.BonusGameKeys.DoubleKeysCounter = 7;
                Play(game, TwoLocks);
                Play(game, TwoLocks);
                Assert.Equal(9, Garage.BonusGameKeys.DoubleKeysCounter);
                var arrows = Slot.SlotReelsManager.GetSlotInfo().GetComponentInChildren<Garage.ReelsInfoBoxSuperKeyState>(true).GetComponentsInChildren<Animator>(true);
                // The super-key box holds one arrow per key, so exactly nine arrows are active.
                Assert.Equal(9, arrows.Count(arrow => arrow.gameObject.activeSelf));

                game.Server.QueueSymbols(FiveNines);
                // The first pick belongs to the super key and the four 4s to the plain keys.
                game.Server.QueuePicks(0, 4, 4, 4, 4);
                Click("SpinButton");
                Assert.True(game.RunUntil(() => Shown("Keys/SuperKey")));
                Click("Keys/SuperKey");
                // Using the super key spends every collected double key.
                Assert.Equal(0, Garage.BonusGameKeys.DoubleKeysCounter);
                Assert.True(game.RunUntil(() => GameState.BonusGame.Score > 0));
                Settle(game);
                var picks = game.Server.RequestLog.Where(call => call.StartsWith("POST /mobile/game/selectKey/garage")).ToArray();
                // Only the first selectKey POST ends with key=1, which marks the super-key pick.
                // The other four are plain picks.
                Assert.Equal(new[] { true, false, false, false, false }, picks.Select(call => call.EndsWith("&key=1")));
                Assert.True(Played(game, "bonus:selectkey:win"));
                BackToTheReels(game, "garage");
            }
        }
    }
}
