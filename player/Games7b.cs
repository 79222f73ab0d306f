using System.Collections.Generic;
using System.Linq;
using Scripts.UI.Slots.Shared.StateMachine;
using Slots.Scripts.UI.Slots.Dolphins.ReelsState;
using UnityEngine;
using UnityEngine.Hosting;
using static Player.Build;
using Dolphins = Slots.Scripts.UI.Slots.Dolphins;

namespace Player
{
    /// <summary>
    /// The prefabs of the line and free-spin slots Oliver's Bar, Secret Elixir (with its bottle
    /// reel), Just Jewels, Sizzling Hot Deluxe and Dolphins (its reels' state machines), each with
    /// its own red/black risk screen.
    /// </summary>
    public static partial class Scenes
    {
        private static void RegisterGames7b()
        {
            Engine.RegisterPrefab("oliversbar", OliversBar);
            Engine.RegisterPrefab("secretelixir", SecretElixir);
            Engine.RegisterPrefab("justjewels", () => Jewels<JustJewels.ReelsDecor, JustJewels.WinningIcon, JustJewels.RiskSoundControler>("justjewels", "win:", null, PerReel("scatter:", "").ToArray()));
            Engine.RegisterPrefab("sizzlinghotdeluxe", () => Jewels<SizzlingHotDeluxe.ReelsDecor, SizzlingHotDeluxe.WinningIcon, SizzlingHotDeluxe.RiskSoundControler>("sizzlinghotdeluxe", "win", typeof(SizzlingHotDeluxe.InfoSound)));
            Engine.RegisterPrefab("dolphins", Dolphins);
        }

        private static GameObject OliversBar()
        {
            var info = RedBlackSlot("oliversbar", 15, new string[0], "win:", "scatter", "freespin:background", "freespin:end");
            var decor = Decor<OliversBar.ReelsDecor, OliversBar.WinningIcon>(info, false, true);
            Set(decor, "lineScoreObject", Score<OliversBar.LineScore>(info.mainGame));
            Set(decor, "creditsAgreed", Words(decor.gameObject));
            var page = info.infoPage.AddComponent<OliversBar.InfoPage>();
            Set(page, "infoList", Enumerable.Range(1, 12).Select(s => new OliversBar.InfoPage.Info { Label = Label(info.infoPage, "Pay" + s), Index = s, Coef = 1 }).ToArray());
            OwnRisk<OliversBar.RiskSoundControler>(info, "RedBlackGame", info.mainGame);
            return AutoFill(info.gameObject);
        }

        /// <summary>
        /// Symbols 1 to 12 on the first four reels, the multipliers (1 none, 2 to 20) on the fifth
        /// under its bottles, and a second set of twelve icons as the scripts expect.
        /// </summary>
        private static GameObject SecretElixir()
        {
            var bottles = new[] { 2, 3, 5, 10, 20 };
            var clips = bottles.Select(b => b + ":multiplier").Concat(Enumerable.Range(1, 12).Select(s => s + ":freegame"));
            var info = RedBlackSlot("secretelixir", 24, clips, "win:", "scatter:0", "scatter:1", "scatter:2", "scatter:3", "freegame:start", "freegame:music", "freegame:end", "freegame:start:anim");
            var decor = Decor<SecretElixir.ReelsDecor, SecretElixir.WinningIcon>(info, false, true);
            Set(decor, "lineScoreObject", Score<LineScore>(info.mainGame));
            Set(decor, "creditsAgreed", Words(decor.gameObject));
            Set(decor, "wildSprites", new[] { Sprite.Create("secretelixir_wild") });
            var reel = Node("MultiplierReel", info.mainGame).AddComponent<MultiplierReel>();
            Set(reel, "ReelsParent", info.reels);
            Set(reel, "slotInfo", info);
            Set(reel, "iconOverlay", Enumerable.Range(0, 5).Select(i => Child<SpriteRenderer>(reel.gameObject, "Bottle" + i)).ToArray());
            Set(reel, "iconOvervayTransform", new Transform[5]);
            Set(reel, "specialIcons", Enumerable.Range(0, 5).Select(i => Sprite.Create("special_" + i)).ToArray());
            Set(reel, "fullBottles", bottles.Select(b => Sprite.Create("bottle_" + b)).ToArray());
            Set(reel, "emptyBottles", Enumerable.Range(0, 5).Select(i => Sprite.Create("bottle_empty")).ToArray());
            Set(reel, "multipliersIcon", bottles.Select(b => Sprite.Create("x" + b)).ToArray());
            Set(decor, "lastReel", reel);
            Set(info.infoPage.AddComponent<SecretElixir.InfoPage>(), "scatter", Label(info.infoPage, "Scatter"));
            OwnRisk<SecretElixir.RiskSoundControler>(info, "RedBlackGame", info.mainGame);
            return AutoFill(info.gameObject);
        }

        /// <summary>
        /// Just Jewels and Sizzling Hot Deluxe: eight symbols, the scatter 8, no free spins; page is
        /// the script of the paytable page, if any.
        /// </summary>
        private static GameObject Jewels<TDecor, TIcon, TRisk>(string id, string win, System.Type page, params string[] sounds)
            where TDecor : Component where TIcon : Component where TRisk : Component
        {
            var info = RedBlackSlot(id, 8, new string[0], win, sounds);
            var decor = Decor<TDecor, TIcon>(info, true, false);
            Set(decor, "lineScoreObject", Score<LineScore>(info.mainGame));
            Set(decor, "ending", Words(decor.gameObject));
            Set(decor, "slotInfo", info);
            if (page != null)
            {
                info.infoPage.AddComponent(page);
            }
            OwnRisk<TRisk>(info, "RedBlackGame", info.mainGame);
            return AutoFill(info.gameObject);
        }

        /// <summary>
        /// Dolphins: the mode machine (normal and free games) passing the engine's messages to its
        /// game process, the view machine (idle, win line, free games start and end, lines) over
        /// the common lines, cells, fades and line score, the info box, line numbers, reel stop
        /// sounds and the paytable.
        /// </summary>
        private static GameObject Dolphins()
        {
            var info = RedBlackSlot("dolphins", 13, new string[0], "main:win", "main:spinstop", "scatter0", "scatter1", "scatter2", "scatter3", "scatter4",
                "free:start", "free:end", "info:open", "info:close", "risk:good", "risk:lost");
            var main = info.mainGame;
            var common = Node("Common", main);
            var lines = Numbered(Node("Lines", common), "Line", info.linesIndex.Length);
            var cells = Enumerable.Range(0, 15).Select(cell =>
            {
                return Cell<Dolphins.WinningIcon>(common, cell, false, "Cell(" + cell % 3 + ":" + cell / 3 + ")");
            }).ToArray();
            var score = Node("LineScore", common).AddComponent<Dolphins.LineScore>();

            var view = Node("ReelsView", main).AddComponent<ReelsView>();
            var idle = Node("Idle", view.gameObject).AddComponent<EmptyState>();
            var winLine = Node("ShowWinLine", view.gameObject).AddComponent<ShowWinLineState>();
            Set(winLine, "lines", lines);
            Set(winLine, "symbolsFade", Numbered(Node("Fades", common), "Fade", 15));
            Set(winLine, "symbols", cells);
            Set(winLine, "frames", info.linesIndex.Select((mask, i) => Sprite.Create("frame_" + (i + 1))).ToArray());
            Set(winLine, "lineScore", score);
            var start = Node("FreeGamesStart", view.gameObject).AddComponent<FreeGamesStartState>();
            Label(start.gameObject, "Text", "Бесплатные игры!");
            var end = Node("FreeGamesEnd", view.gameObject).AddComponent<FreeGamesEndState>();
            Set(end, "freeGamesPrize", Label(end.gameObject, "Prize"));
            var showLines = Node("ShowLines", view.gameObject).AddComponent<ShowLinesState>();
            Set(showLines, "lines", lines);
            foreach (var state in new Component[] { idle, start, end })
            {
                Set(state, "commonRoot", common);
            }
            Set(view, "stateRoots", new MonoBehaviour[] { idle, winLine, start, end, showLines });

            var box = Node("InfoBox", main).AddComponent<Dolphins.InfoBox>();
            Set(box, "infoBoxTexts", new[] { "Делайте ставки!", "Удачи!", "Выигрыш {0}", FreeSpinOf, "Выигрыш в бесплатных играх {0}" });
            Set(box, "text", Label(box.gameObject, "Text"));
            var mode = Node("ReelsMode", main).AddComponent<ReelsMode>();
            var processes = new GameProcess[] { Node("NormalMode", mode.gameObject).AddComponent<GameProcess>(), Node("FreeGamesMode", mode.gameObject).AddComponent<GameProcessFree>() };
            foreach (var process in processes)
            {
                Set(process, "stateMachineMode", new IStateMachineContainer { Result = mode });
                Set(process, "stateMachineView", new IStateMachineContainer { Result = view });
                Set(process, "infoBox", box);
            }
            Set(mode, "stateRoots", processes);
            Set(main.AddComponent<Dolphins.LineNumController>(), "linesPl", Numbered(Node("LineNumbers", main), "LineNumber", info.linesIndex.Length));
            Set(main.AddComponent<Dolphins.ReelStopSound>(), "scatterIndex", 13);

            var page = info.infoPage.AddComponent<Dolphins.InfoPage>();
            foreach (var row in new[] { "scatter", "dolphin", "scatAndCrab", "scatAndCrab2", "seaHorse", "seaHorse2", "fishes", "fishes2", "AK", "AK2", "QJ10", "QJ102", "NINE", "NINE2" })
            {
                Set(page, row, Enumerable.Range(0, 4).Select(n => Label(info.infoPage, row + n)).ToArray());
            }
            info.infoPage.AddComponent<Dolphins.InfoSounds>();
            OwnRisk<Dolphins.RiskSound>(info, "RedBlackGame", info.mainGame);
            return AutoFill(info.gameObject);
        }

        /// <summary>
        /// A slot prefab with its symbols' win clips and the clips given, and its sounds: the win
        /// sounds for 3 to 5 in a row, then the others.
        /// </summary>
        private static CurrentSlotInfo RedBlackSlot(string id, int symbols, IEnumerable<string> clips, string win, params string[] sounds)
        {
            return SlotPrefab(id, symbols, SlotController.RiskSettings.RedBlack, WinClips(symbols).Concat(clips), Wins(win, 3).Concat(sounds).ToArray());
        }

        /// <summary>
        /// The win display the ReelsDecor scripts share: the pay lines with their numbers and
        /// frames, the cells' overlays, the info box and its texts.
        /// </summary>
        private static TDecor Decor<TDecor, TIcon>(CurrentSlotInfo info, bool cellsActive, bool freeSpins) where TDecor : Component where TIcon : Component
        {
            var main = info.mainGame;
            var decor = Node("ReelsDecor", main).AddComponent<TDecor>();
            Lines(decor, info);
            Set(decor, "winningOverlay", Enumerable.Range(0, 15).Select(cell => Cell<TIcon>(main, cell, cellsActive, "Cell" + cell, false)).ToArray());
            Set(decor, "infobox", Label(Node("InfoBox", main), "Text"));
            Texts(decor, freeSpins);
            return decor;
        }

        private static GameObject[] Numbered(GameObject parent, string name, int count)
        {
            return Enumerable.Range(1, count).Select(n => Node(name + n, parent)).ToArray();
        }
    }
}
