/*
 * Registers five line slot games, each built from a SlotPrefab with the red/black risk game plus
 * its own ReelsDecor, win overlays, info page and free-spin panels. The generic Decor builds the
 * parts these decors share and fills the field whose name each game passes for the "credits" word.
 * An optional callback lets a game add objects to every cell before the overlay array is stored.
 * FreeSpinsPanels covers the layout that Columbus and Bananas share, while Book of Ra, Lucky Lady
 * and Sharky set their own free-spin objects by field name. The free-spin panels are all created
 * inactive, and all but Book of Ra add their own risk sound controller through OwnRisk.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using static Player.Build;

namespace Player
{
    /// <summary>
    /// The line games with free spins of their own count: Book of Ra (its expanding symbol),
    /// Columbus, Lucky Lady, Bananas and Sharky (its boats), each with its red/black risk game.
    /// </summary>
    public static partial class Scenes
    {
        private static void RegisterGames7a()
        {
            Engine.RegisterPrefab("bookofra", BookOfRa);
            Engine.RegisterPrefab("columbus", Columbus);
            Engine.RegisterPrefab("luckylady", LuckyLady);
            Engine.RegisterPrefab("bananas", Bananas);
            Engine.RegisterPrefab("sharky", Sharky);
        }

        private static GameObject BookOfRa()
        {
            // Symbols 1 to 10 each get win and free game overlay clips, plus one "tunnel" clip.
            var clips = Enumerable.Range(1, 10).SelectMany(s => new[] { s + ":win:overlay", s + ":freegame" }).Append("tunnel");
            var info = SlotPrefab("bookofra", 10, SlotController.RiskSettings.RedBlack, clips, Wins("win:", 2).Concat(PerReel("scatter", "")).Concat(new[]
            {
                "main:spinstop", "mainspin:loop", "freegame:spin:loop", "freespin:music", "bonus:tunnel", "bonus:book:open", "bonus:book:choicesym",
                "bonus:afterbook", "bonus:wildsym", "bonus:winline", "bonus:afterwinspin", "bonus:end"
            }).ToArray());
            // Book of Ra is the only one here whose overlays are created inactive, and its credits
            // word goes into "creditsAgreed".
            var decor = Decor<global::BookOfRa.ReelsDecor, Slots.Scripts.UI.Slots.Dolphins.WinningIcon>(info, "creditsAgreed", false);
            var main = info.mainGame;
            Set(decor, "lineScoreObject", Score<global::BookOfRa.LineScore>(main));
            var book = Node("Book", main, active: false);
            Set(decor, "book", book.AddComponent<Animator>());
            Set(decor, "bookIco", Child<SpriteRenderer>(book, "Icon"));
            Set(decor, "bookLabel", Label(book, "Pays"));
            // The book uses symbols 1 to 9 for its icons and its wild sprites. The icons are kept
            // as a List and the wild sprites as an array.
            Set(decor, "bookIcons", Enumerable.Range(1, 9).Select(s => Sprite.Create("book_" + s)).ToList());
            Set(decor, "wildSprites", Enumerable.Range(1, 9).Select(s => Sprite.Create("bookofra_wild_" + s)).ToArray());
            Set(decor, "bookBack", Node("BookBack", main, active: false));
            Set(decor, "bookBackAfterSpin", Node("BookBackAfterSpin", main, active: false));
            var end = Node("FreeSpinsEnd", main, active: false);
            Set(decor, "bigWinTextGameObject", end);
            Set(decor, "bigWin", Label(end, "Total"));
            Set(decor, "creditsLabel", Label(end, "Credits"));
            // scatterIndex 10 matches the top symbol number passed to SlotPrefab.
            Set(Node("ReelStopSound", main).AddComponent<global::BookOfRa.ReelStopSound>(), "scatterIndex", 10);
            info.infoPage.AddComponent<global::BookOfRa.InfoPage>();
            return AutoFill(info.gameObject);
        }

        private static GameObject Columbus()
        {
            var clips = Enumerable.Range(1, 12).SelectMany(s => new[] { s + ":win:overlay", s + ":freespin:overlay" });
            var info = SlotPrefab("columbus", 12, SlotController.RiskSettings.RedBlack, clips,
                Wins("win:", 1).Concat(PerReel("scatter:", "")).Concat(new[] { "freespin:start", "freespin:end" }).ToArray());
            var decor = Decor<global::Columbus.ReelsDecor, global::Columbus.WinningIcon>(info, "creditsWord", true);
            // Range(10, 3) gives wild sprites for symbols 10, 11 and 12, named columbus_wild_10 to
            // columbus_wild_12.
            Set(decor, "wildSprites", Enumerable.Range(10, 3).Select(s => Sprite.Create("columbus_wild_" + s)).ToArray());
            // The returned top object is not used here, and Columbus gets no top table labels,
            // unlike Bananas.
            FreeSpinsPanels(decor, info.mainGame, "centerCresditsWordLabel", "topObject");
            info.infoPage.AddComponent<global::Columbus.InfoPage>();
            OwnRisk<global::Columbus.RiskSoundControler>(info, "DoubleGame", null);
            return AutoFill(info.gameObject);
        }

        private static GameObject LuckyLady()
        {
            var clips = WinClips(13).Concat(new[] { "12:freespin:overlay", "13:freespin:overlay", "scatter", "stars:show", "stars:hide" });
            var info = SlotPrefab("luckylady", 13, SlotController.RiskSettings.RedBlack, clips,
                Wins("win", 3).Concat(PerReel("", "scatter")).Concat(new[] { "freespin:start", "freespin:reel", "freespin:end" }).ToArray());
            // Each of the 15 cells gets a Stars sprite with its own animation player, set into
            // that cell's icon.
            var decor = Decor<global::LuckyLady.ReelsDecor, global::LuckyLady.WinningIcon>(info, "ending", true, (icon, node) =>
                Set(icon, "starsAnimationPlayer", Child<SpriteRenderer>(node, "Stars").gameObject.AddComponent<SlotAnimationPlayer>()));
            Set(decor, "slotInfo", info);
            var main = info.mainGame;
            var top = Node("FreeSpinsTop", main, active: false);
            Set(decor, "topTable", top);
            Set(decor, "topTableLabel", Label(top, "Total"));
            Set(decor, "topTableCreditLabel", Label(top, "Credits"));
            // The free-spin start and end tables sit directly under the main game, not under a
            // shared centre node.
            Set(decor, "centerTable", Node("FreeSpinsStart", main, active: false));
            var end = Node("FreeSpinsEnd", main, active: false);
            Set(decor, "centerTableBlank", end);
            Set(decor, "bigWin", Label(end, "Total"));
            Set(decor, "centerTableCreditLabel", Label(end, "Credits"));
            info.infoPage.AddComponent<global::LuckyLady.InfoPage>();
            OwnRisk<global::LuckyLady.RiskSoundControler>(info, "DoubleGame", null);
            return AutoFill(info.gameObject);
        }

        private static GameObject Bananas()
        {
            var info = SlotPrefab("bananas", 13, SlotController.RiskSettings.RedBlack, WinClips(13),
                Wins("win:", 1).Concat(new[] { "freespin:start", "freespin:end" }).ToArray());
            var decor = Decor<global::Bananas.ReelsDecor, global::Bananas.WinningIcon>(info, "creditsWord", true);
            var top = FreeSpinsPanels(decor, info.mainGame, "centerCresditsWordLabel", "topObject");
            Set(decor, "topTableLabel", Label(top, "Total"));
            Set(decor, "topTableCreditLabel", Label(top, "Credits"));
            OwnRisk<global::Bananas.RiskSoundControler>(info, "DoubleGame", null);
            return AutoFill(info.gameObject);
        }

        private static GameObject Sharky()
        {
            var clips = WinClips(13).Concat(new[] { "sharky", "rower", "chest", "boat", "island" });
            var info = SlotPrefab("sharky", 13, SlotController.RiskSettings.RedBlack, clips, Wins("win:", 1).Concat(new[]
            {
                "island", "ship", "reel:stop", "reel:spin", "compass:win", "freespin:reel", "freespin:open", "freespin:moveboat", "freespin:boat",
                "freespin:sharky", "freespin:chest", "freespin:swim"
            }).ToArray());
            // Each cell also gets Boat and Swim animators and a Chest label for the free-spin
            // boats.
            var decor = Decor<global::Sharky.ReelsDecor, global::Sharky.WinningIcon>(info, "creditsAgreed", true, (icon, node) =>
            {
                Set(icon, "boat", Child<Animator>(node, "Boat"));
                Set(icon, "swim", Child<Animator>(node, "Swim"));
                Set(icon, "chestScore", Label(node, "Chest"));
            });
            var main = info.mainGame;
            Set(decor, "lineScoreObject", Score<global::Sharky.LineScore>(main));
            // The start and end panels are nested under the inactive back, and each of them is
            // inactive as well.
            var back = Node("FreeSpinsBack", main, active: false);
            Set(decor, "freespinCenterInfoBack", back);
            Set(decor, "freespinCenterStartInfo", Node("Start", back, active: false));
            var end = Node("FreeSpinsEnd", back, active: false);
            Set(decor, "bigWinTextGameObject", end);
            Set(decor, "bigWin", Label(end, "Total"));
            Set(decor, "creditsLabel", Label(end, "Credits"));
            var page = info.infoPage.AddComponent<global::Sharky.InfoPage>();
            // Pay labels cover symbols 1 to 12, and only 12 depends on the line count. No reward
            // lists are set, unlike Angel.
            Set(page, "infoList", Enumerable.Range(1, 12).Select(s => new global::Sharky.InfoPage.Info
            {
                Label = Label(info.infoPage, "Pay" + s),
                Index = s,
                Coef = 1,
                dependLineCount = s == 12
            }).ToArray());
            OwnRisk<global::Sharky.RiskSoundControler>(info, "DoubleGame", null);
            return AutoFill(info.gameObject);
        }

        /// <summary>
        /// What the games' own ReelsDecor share: the line numbers and sprites, a frame a line, the
        /// cells' overlays (named "Cell(row:col)", active or not at first), the info box and its
        /// texts, the dark back and the word "credits".
        /// </summary>
        private static TDecor Decor<TDecor, TIcon>(CurrentSlotInfo info, string word, bool active, Action<TIcon, GameObject> more = null)
            where TDecor : Component where TIcon : Component
        {
            var main = info.mainGame;
            var decor = Node("ReelsDecor", main).AddComponent<TDecor>();
            Lines(decor, info);
            Set(decor, "winningOverlay", Enumerable.Range(0, 15).Select(cell =>
            {
                // Cells 0 to 14 are named by row and column: cell % 3 is the row and cell / 3 is
                // the column, giving 3 rows of 5. For example, cell 7 becomes "Cell(1:2)".
                var icon = Cell<TIcon>(main, cell, active, "Cell(" + cell % 3 + ":" + cell / 3 + ")");
                // The game's additions run on each cell before ToArray stores the overlays.
                more?.Invoke(icon, icon.gameObject);
                return icon;
            }).ToArray());
            Set(decor, "infobox", Label(main, "InfoBox"));
            Texts(decor, true);
            Set(decor, "transparentBack", Node("TransparentBack", main, active: false));
            Set(decor, word, Words(decor.gameObject));
            return decor;
        }

        /// <summary>
        /// The free spins' top table and centre panels of Columbus and Bananas: the start text, and
        /// the end with the series' total.
        /// </summary>
        private static GameObject FreeSpinsPanels(Component decor, GameObject main, string creditsField, string topField)
        {
            var center = Node("FreeSpinsCenter", main, active: false);
            var end = Node("FreeSpinsEnd", center, active: false);
            Set(decor, "centerInfoObject", center);
            Set(decor, "centerInfoTextObject", Node("Start", center, active: false));
            Set(decor, "centerWinTextObject", end);
            Set(decor, "bigWin", Label(end, "Total"));
            Set(decor, creditsField, Label(end, "Credits"));
            var top = Node("FreeSpinsTop", main, active: false);
            Set(decor, topField, top);
            return top;
        }
    }
}
