/*
 * Registers slot game prefabs under their game ids and builds each one from a SlotPrefab, then
 * wires its game-specific objects into that game's scripts. Many private fields are set by name
 * through Set, and the free-spin increment list is built by reflection from ReelsDecor's
 * non-public nested type, so a field or type that has been renamed breaks only when the prefab is
 * built. Counts come from the game's server settings where the code reads them: free spins, pays
 * and bonus picks. The Gnome builder is made of three parts, the main game, the double game and
 * the bonus container with its levers and chests, and per-index lists are filled in loop order so
 * that anchors, labels and ids line up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Hosting;
using static Player.Build;

namespace Player
{
    /// <summary>
    /// The slot prefabs, registered under their game ids for the slot bundles: the angel game
    /// (the top-level ReelsDecor with free spins and the angel's wilds), the Gnome game (its lever
    /// and wagon bonus, chest super game and five-card risk game), and the fruit game's reels.
    /// </summary>
    public static partial class Scenes
    {
        private static void RegisterGames()
        {
            Engine.RegisterPrefab("angel", Angel);
            Engine.RegisterPrefab("gnome", Gnome);
            // The fruit game uses only the shared slot prefab with 10 symbols and an empty clip
            // list, and adds nothing specific to the game.
            Engine.RegisterPrefab("fruit", () => AutoFill(SlotPrefab("fruit", 10, SlotController.RiskSettings.RedBlack, new string[0]).gameObject));
        }

        private static GameObject Angel()
        {
            // Symbols are numbered from 1, scatter is 10 and wild is 11, the highest. Clips are
            // made for all 11, for example "3:win:overlay" and "3:freegame".
            const int scatter = 10, wild = 11;
            var clips = Enumerable.Range(1, wild).SelectMany(s => new[] { s + ":win:overlay", s + ":freegame" });
            var info = SlotPrefab("angel", wild, SlotController.RiskSettings.RedBlack, clips,
                "win:1", "win:2", "win:3", "win:4", "win:5", "freespin:start", "freespin:end", "freespin:fly");
            var main = info.mainGame;
            // Decor returns the 15 cell overlays through overlay, which the angel animation reuses
            // as its winningIcons.
            var decor = Decor(info, scatter, ServerGame("angel").FreeSpins, out var overlay);

            var angel = Node("AngelAnimation", main).AddComponent<CustomAngelAnimation>();
            var flight = Node("Angel", main);
            Set(angel, "angelParent", flight.transform);
            // The angel and the angel with the heart start inactive under the flight node. Both
            // that node and its first child are named "Angel".
            Set(angel, "angel", Node("Angel", flight, active: false));
            Set(angel, "angelWithHeart", Node("AngelWithHeart", flight, active: false));
            Set(angel, "winningIcons", overlay);
            // The respawn point is at local (3, 3, 0) and the exit at (-3, 0, 0) under the main
            // game.
            Set(angel, "respawn", At(main, "Respawn", 3, 3));
            Set(angel, "exit", At(main, "Exit", -3, 0));
            Set(angel, "speed", 1000f);
            // heartIndex is the wild symbol's number, 11.
            Set(angel, "heartIndex", wild);
            // The angel animation is set as the decor's preSpinResultAnimation.
            Set(decor, "preSpinResultAnimation", angel);

            var page = info.infoPage.AddComponent<InfoPage>();
            info.infoPage.AddComponent<InfoSound>();
            var pays = ServerGame("angel").Pays;
            // Symbols 1 to 10 each get a "Pay" label. Only the scatter, 10, depends on the line
            // count. The reward list reads that symbol's pays at indices 5, 4 and 3, in that
            // order, cast to int.
            Set(page, "infoList", Enumerable.Range(1, scatter).Select(s => new InfoPage.Info
            {
                Label = Label(info.infoPage, "Pay" + s),
                Index = s,
                Coef = 1,
                dependLineCount = s == scatter,
                reward = new List<int> { (int)pays[s][5], (int)pays[s][4], (int)pays[s][3] }
            }).ToArray());
            return AutoFill(info.gameObject);
        }

        /// <summary>
        /// The top-level ReelsDecor on the main screen: its cell overlays, pay lines, line score,
        /// info box texts and the free-spin billboards, with freeSpins for 3 to 5 scatters.
        /// </summary>
        private static ReelsDecor Decor(CurrentSlotInfo info, int scatter, int freeSpins, out WinningIcon[] overlay)
        {
            var main = info.mainGame;
            // The 15 overlays are named Cell0 to Cell14 and passed false.
            overlay = Enumerable.Range(0, 15).Select(cell => Cell<WinningIcon>(main, cell, false, "Cell" + cell)).ToArray();
            var decor = PayLines(Node("ReelsDecor", main).AddComponent<ReelsDecor>(), info);
            Set(decor, "overlay", overlay);
            // GetNestedType with NonPublic finds the private nested SpinIncrement. If it is
            // missing, the result is null and MakeGenericType throws while the prefab is being
            // built.
            var increment = typeof(ReelsDecor).GetNestedType("SpinIncrement", BindingFlags.NonPublic);
            var incs = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(increment));
            // Three increments with count 3, 4 and 5 each get the same inc, freeSpins, so 3, 4 and
            // 5 scatters award equal spins. The chained Set works because Set hands back the
            // object it was given.
            foreach (var scatters in new[] { 3, 4, 5 })
            {
                incs.Add(Set(Set(Activator.CreateInstance(increment), "count", scatters), "inc", freeSpins));
            }
            Set(decor, "incs", incs);
            Texts(decor, true);
            Set(decor, "creditsWord", Words(decor.gameObject));
            Set(decor, "scatter", scatter);
            Set(decor, "infobox", Label(main, "InfoBox"));
            // The free-spin top and centre objects start inactive, while the labels inside them
            // are created here.
            var top = Node("FreeSpinsTop", main, active: false);
            Set(decor, "topObject", top);
            Set(decor, "topTableLabel", Label(top, "Total"));
            Set(decor, "topTableCreditLabel", Label(top, "Credits"));
            var center = Node("FreeSpinsCenter", main, active: false);
            var start = Node("Start", center);
            var end = Node("End", center);
            Set(decor, "centerInfoObject", center);
            Set(decor, "centerInfoTextObject", start);
            Set(decor, "centerWinTextObject", end);
            Set(decor, "startSpinCountLabel", Label(start, "Spins"));
            Set(decor, "bigWin", Label(end, "Total"));
            Set(decor, "bigWinSpinCount", Label(end, "Spins"));
            Set(decor, "centerCresditsWordLabel", Label(end, "Credits"));
            Set(decor, "transparentBack", Node("TransparentBack", main, active: false));
            return decor;
        }

        /// <summary>
        /// A reels decor's pay lines (lines, linesPl), their frames and its line score badge.
        /// </summary>
        private static T PayLines<T>(T decor, CurrentSlotInfo info) where T : MonoBehaviour
        {
            // Each line Lines returns gets its own new "line" material instead of sharing one.
            foreach (var line in Lines(decor, info))
            {
                line.sharedMaterial = new Material("line");
            }
            // Set returns the decor, so PayLines can return the line score assignment directly.
            return Set(decor, "lineScoreObject", Score<LineScore>(info.mainGame));
        }

        private static GameObject Gnome()
        {
            // Gnome has 10 symbols and the five-cards risk game. The sound names are grouped for
            // the bonus, super and risk parts.
            var info = SlotPrefab("gnome", 10, SlotController.RiskSettings.FiveCards, WinClips(10),
                "bonus:music", "bonus:pull", "bonus:open", "bonus:win", "bonus:lose", "bonus:lose:umb", "bonus:money",
                "super:open", "super:win", "super:lose", "super:show:win", "risk:open", "risk:win", "risk:lose", "risk:forward");
            var root = info.gameObject;
            var main = info.mainGame;
            var box = Node("InfoBox", main).AddComponent<GnomeInfoBoxMain>();
            box.infoGame = Panel(box.gameObject, "Game", "Удачной игры!");
            box.infoWin = WinPanel(box);
            box.infoRisk = Panel(box.gameObject, "Risk", "Заберите выигрыш или рискните!");
            box.infoBet = Panel(box.gameObject, "Bet", "Ставка");
            box.infoSuper = Panel(box.gameObject, "Super", "Бонусная игра!");
            box.winLineTable = Child<UITable>(box.infoWin, "Icons");
            // Five icons, Icon0 to Icon4, are placed under the win panel's "Icons" table.
            box.icons = Enumerable.Range(0, 5).Select(i => Child<UI2DSprite>(box.winLineTable.gameObject, "Icon" + i)).ToArray();
            Animated(main, "Gear").AddComponent<GearAnimator>();
            Animated(main, "Mouse").AddComponent<GnomeMouseAnimator>();
            main.AddComponent<GnomeSoundsMain>();

            var dbl = Node("DoubleGame", root);
            var step = Child<UI2DSprite>(dbl, "Step").gameObject.AddComponent<GnomeInfoDoubleStep>();
            // Step sprites run from step_0 to step_(MAX_DOUBLES_COUNT + 1), which is two more than
            // the maximum number of doubles.
            step.sprites = Enumerable.Range(0, RiskStepController.MAX_DOUBLES_COUNT + 2).Select(i => Sprite.Create("step_" + i)).ToArray();
            // The double game's five-cards script gets the gnome animator and the step, and is
            // pointed back at the main game container.
            FiveCards(dbl, Animated(dbl, "Gnome").AddComponent<UnitySlot.GnomeAnimator>(), step).mainGameContainer = main;
            var doubleBox = Node("InfoBox", dbl).AddComponent<GnomeInfoBoxDouble>();
            doubleBox.infoWin = Panel(doubleBox.gameObject, "Win", "Выигрыш удвоен!");
            doubleBox.infoLose = Panel(doubleBox.gameObject, "Lose", "Проигрыш");
            doubleBox.infoBet = Panel(doubleBox.gameObject, "Bet", "Рискните:");
            doubleBox.infoForward = Panel(doubleBox.gameObject, "Forward", "Ничья, играем дальше");
            doubleBox.labelValue = Label(doubleBox.infoBet, "Value");
            doubleBox.winLineTable = Child<UITable>(doubleBox.gameObject, "Table");
            dbl.AddComponent<GnomeSoundsDouble>();

            var bonus = Node("BonusGame", root, "BonusGameContainer", false);
            var levers = Node("Levers", bonus);
            var bonusGame = bonus.AddComponent<GnomeBonusGameController>();
            bonusGame.gameContainer = levers;
            var gnome = Animated(levers, "Gnome");
            var leverAnchors = new List<Transform>();
            var wagons = new List<SpriteFont>();
            // One lever and one wagon for each bonus pick from the server settings, with index n
            // in their names. With zero picks, no levers are built and the arrays below are empty.
            for (var n = 0; n < ServerGame("gnome").BonusPicks; n++)
            {
                var lever = Animated(Node("Lever" + n, levers), n.ToString()).AddComponent<GnomeBonusLever>();
                lever.gameObject.AddComponent<BoxCollider>();
                lever.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(lever.OnSwitch));
                // Anchors and wagon labels are added in lever order, so index n in leversAnchors
                // and labelsWagons refers to the same pair.
                leverAnchors.Add(lever.transform);
                var wagon = Animated(Node("Wagon" + n, levers), n.ToString());
                wagon.AddComponent<GnomeBonusWagon>();
                // Each On names a clip and the messages tied to it, and the calls chain. The slime
                // drop lists both the normal and the protected completion.
                wagon.GetComponent<ClipEvents>().On("DropGem", 1, "GemAnimationComplete").On("DropSlime", 1, "SlimeAnimationComplete", "SlimeProtectedAnimationComplete");
                wagons.Add(Label(wagon, "Coef").gameObject.AddComponent<SpriteFont>());
            }
            gnome.AddComponent<GnomeBonusAnimator>().leversAnchors = leverAnchors.ToArray();
            gnome.GetComponent<ClipEvents>().On("Lever", 1, "BonusGameGnomeLeverComplete")
                .On("Win", 1, "PlayGemSound", "BonusGameGnomeWagonComplete").On("Lose", 1, "PlaySlimeSound", "BonusGameGnomeWagonComplete");
            bonusGame.labelsWagons = wagons.ToArray();

            var chests = Node("Chests", bonus);
            var superGame = bonus.AddComponent<GnomeSuperGameController>();
            superGame.gameContainer = chests;
            var superGnome = Animated(chests, "Gnome");
            var prizes = new List<SpriteFont>();
            // Exactly three chests with ids 0, 1 and 2. Win and Lose both report
            // OpenAnimationComplete.
            for (var n = 0; n < 3; n++)
            {
                var chest = Animated(chests, "Chest" + n).AddComponent<GnomeSuperChest>();
                chest.chestId = n;
                chest.gameObject.AddComponent<BoxCollider>();
                chest.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(chest.OnOpen));
                chest.GetComponent<ClipEvents>().On("Win", 1, "OpenAnimationComplete").On("Lose", 1, "OpenAnimationComplete");
                prizes.Add(Label(chest.gameObject, "Prize").gameObject.AddComponent<SpriteFont>());
            }
            superGame.prizeLabels = prizes.ToArray();
            // The points are read after the loop and include inactive chests, so there are three
            // of them in chest id order.
            superGnome.AddComponent<GnomeSuperAnimator>().points = chests.GetComponentsInChildren<GnomeSuperChest>(true).Select(c => c.transform).ToArray();
            superGnome.GetComponent<ClipEvents>().On("KeyOpen", 1, "KeyAnimationComplete").On("Win", 1, "WinAnimationComplete").On("Lose", 1, "LoseAnimationComplete");
            Child<SpriteRenderer>(chests, "Arrow").sprite = Sprite.Create("arrow");
            // The arrow is looked up again by name to add its script next to the sprite set on the
            // line above.
            chests.transform.Find("Arrow").gameObject.AddComponent<GnomeSuperArrow>();
            bonus.AddComponent<GnomeSoundsSuper>();
            return AutoFill(root);
        }

        /// <summary>
        /// An object with an animator whose clips fire their events.
        /// </summary>
        private static GameObject Animated(GameObject parent, string name)
        {
            var node = Node(name, parent);
            node.AddComponent<Animator>();
            node.AddComponent<ClipEvents>();
            return node;
        }

        /// <summary>
        /// A named node with a "Text" label holding the given text, used for the info box states.
        /// </summary>
        private static GameObject Panel(GameObject parent, string name, string text)
        {
            var panel = Node(name, parent);
            Label(panel, "Text", text);
            return panel;
        }

        private static Transform At(GameObject parent, string name, float x, float y)
        {
            var node = Node(name, parent);
            node.transform.localPosition = new Vector3(x, y, 0);
            return node.transform;
        }
    }
}
