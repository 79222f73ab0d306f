/*
 * Builds four slot prefabs as object trees at runtime and registers each builder under its game
 * key. Every builder starts from SlotPrefab, which supplies the root object, the main-game
 * container and the icon data. It then adds the main-screen decor, a DoubleGame node for the risk
 * round and a BonusGame node, and returns AutoFill of the root. Components are linked to their
 * children through Set with field names written as strings, so renaming a field in a component is
 * not caught by the compiler. Some later steps find children by names given earlier, so those
 * names and the order of the steps must stay in step.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Hosting;
using UnitySlot;
using static Player.Build;

namespace Player
{
    /// <summary>
    /// The slot prefabs of Big Robbery (its vault and door rounds, the bags risk game), Island (the
    /// top-level reels decor and its door round of lines), Alcatraz (the rocks and raft rounds) and
    /// Pirate (the barrels and chests rounds, the dice risk game).
    /// </summary>
    public static partial class Scenes
    {
        private static void RegisterGames8a()
        {
            // Each key is paired with its builder as a delegate; the builder is not run here.
            Engine.RegisterPrefab("bigrobbery", RobberySlot);
            Engine.RegisterPrefab("island", IslandSlot);
            Engine.RegisterPrefab("alcatraz", AlcatrazSlot);
            Engine.RegisterPrefab("pirate", PirateSlot);
        }

        private static GameObject RobberySlot()
        {
            // SlotPrefab gets the key, 13, the red/black risk setting, an empty array where other
            // prefabs pass WinClips(...), and then the names listed after them.
            var info = SlotPrefab("bigrobbery", 13, SlotController.RiskSettings.RedBlack, new string[0],
                "reel:spin", "reel:stop", "spin:start0", "spin:start1", "spin:start2", "key2", "win:3", "win:4", "win:5", "bonus:background",
                "superbonus:background", "select", "open", "reward", "rewardKeys", "lose", "risk:wait", "risk:lose");
            var root = info.gameObject;
            var main = info.mainGame;
            // ReelsDecor goes through PayLines together with the prefab info, and the returned
            // component is the one whose overlay is filled next.
            var decor = PayLines(Node("ReelsDecor", main).AddComponent<BigRobbery.ReelsDecor>(), info);
            // Fifteen overlay cells, Cell0 to Cell14, start hidden under the main game. Each
            // cell's frame renderer comes from its Frame child, and the array position equals the
            // cell index.
            Set(decor, "winningOverlay", Enumerable.Range(0, 15).Select(cell =>
            {
                var icon = Node("Cell" + cell, main, active: false).AddComponent<BigRobbery.WinningIcon>();
                icon.frameRenderer = Child<SpriteRenderer>(icon.gameObject, "Frame");
                return icon;
            }).ToArray());

            var street = Node("Street", main).AddComponent<MainBottomHousesController>();
            // Range(1, 3) gives the sprites house1, house2 and house3.
            Set(street, "housesSprites", Enumerable.Range(1, 3).Select(n => Sprite.Create("house" + n)).ToList());
            // The street is drawn between x = -1.35 and x = 0.8.
            Set(street, "drawBounds", new MainBottomHousesController.DrawBounds { xmin = -1.35f, xmax = 0.8f });
            // The house and streetlight templates live under a hidden Templates node, so they are
            // handed to the street as prefabs without being drawn themselves.
            var templates = Node("Templates", street.gameObject, active: false);
            Set(street, "housePrefab", Child<SpriteRenderer>(templates, "House"));
            var streetlight = Child<SpriteRenderer>(templates, "Streetlight");
            streetlight.sprite = Sprite.Create("streetlight");
            Set(street, "streetlightPrefab", streetlight);
            Set(street, "car", Child<Animator>(street.gameObject, "Car"));

            var bonus = Node("BonusGame", root);
            // The Safe node starts hidden and carries the BonusGameContainer argument.
            var safe = Node("Safe", bonus, "BonusGameContainer", false).AddComponent<BigRobbery.Safe>();
            // Vault n, from 1 to 5, is wired to OpenVaultn. This array's order fixes that pairing,
            // and every per-vault list below follows the same order.
            var picks = new EventDelegate.Callback[] { safe.OpenVault1, safe.OpenVault2, safe.OpenVault3, safe.OpenVault4, safe.OpenVault5 };
            var vaults = picks.Select((pick, n) => Button(safe.gameObject, "Vault" + (n + 1), pick).gameObject).ToList();
            Set(safe, "vaultColliders", vaults.Select(v => v.GetComponent<BoxCollider>()).ToList());
            // Each vault node gets its own Animator, and the list keeps the vault order.
            Set(safe, "vaultDoors", vaults.Select(v => v.AddComponent<Animator>()).ToList());
            Set(safe, "Keys", vaults.Select(v => Node("Key", v)).ToList());
            Set(safe, "Moneys", vaults.Select(v => Node("Money", v)).ToList());
            Set(safe, "medals", vaults.Select(v => Node("Medal", v)).ToList());
            Set(safe, "coefs", vaults.Select(v => Label(v, "Coef")).ToList());
            Set(safe, "Detectives", vaults.Select(v => Child<Animator>(v, "Detective")).ToList());
            Set(safe, "Policemans", vaults.Select(v => Child<Animator>(v, "Policeman")).ToList());
            // Three hidden end panels each get a Continue button that calls EndingGame. The safe
            // field has the same name as the panel, and its value is the button's parent object.
            foreach (var end in new[] { "DetectiveEnd", "PolicemanEnd", "keysNotFoundEnd" })
            {
                Set(safe, end, Button(Node(end, safe.gameObject, active: false), "Continue", safe.EndingGame).transform.parent.gameObject);
            }
            Set(safe, "winScoreLabel", Label(safe.gameObject, "Total"));
            // keysNotFoundEnd is found by name, so this line must run after the loop above has
            // created it; before that, Find would return null.
            Set(safe, "keysNotFoundScoreLabel", Label(safe.transform.Find("keysNotFoundEnd").gameObject, "Total"));
            // The door round is a hidden sibling of the safe under BonusGame, and the safe holds
            // it as bonus2.
            var door = Node("Door", bonus, active: false).AddComponent<BigRobbery.Door>();
            Set(safe, "bonus2", door);
            // Door1 to Door3 each pass the Door component and the method name Open to Pick. The
            // colliders and coefficient labels are then taken from the same animators, in the same
            // order.
            var doors = Enumerable.Range(1, 3).Select(n => Pick<Animator>(door.gameObject, "Door" + n, door, "Open")).ToList();
            Set(door, "doors", doors);
            Set(door, "doorColliders", doors.Select(d => d.GetComponent<BoxCollider>()).ToList());
            Set(door, "coefs", doors.Select(d => Label(d.gameObject, "Coef")).ToList());
            Set(door, "winScoreLabel", Label(door.gameObject, "Total"));

            var dbl = Node("DoubleGame", root);
            // The bags animator and the picker are separate nodes, and the risk controller is the
            // Controller child of DoubleGame.
            var bags = Node("Bags", dbl).AddComponent<BigRobbery.RedBlackAnimator>();
            var picker = Node("Picker", dbl).AddComponent<BigRobbery.RedBlackPicker>();
            var risk = Child<RedBlackRiskController>(dbl, "Controller");
            // The controller needs its step controller and both containers, the double game and
            // the main game.
            risk.stepController = RiskStep(dbl, "Step");
            risk.doubleGameContainer = dbl;
            risk.mainGameContainer = main;
            Set(risk, "animator", bags);
            Set(risk, "picker", picker);
            // The left bag calls bags.SetLeft and the controller's BlackChoice, and the right bag
            // calls SetRight and RedChoice. Each picker collider is the BoxCollider of that
            // button.
            Set(picker, "blackPickerCollider", Button(dbl, "LeftBag", bags.SetLeft, risk.BlackChoice).GetComponent<BoxCollider>());
            Set(picker, "redPickerCollider", Button(dbl, "RightBag", bags.SetRight, risk.RedChoice).GetComponent<BoxCollider>());
            // RiskInfo is added to DoubleGame after the controller has been wired.
            RiskInfo(dbl);
            return AutoFill(root);
        }

        private static GameObject IslandSlot()
        {
            var info = SlotPrefab("island", 10, SlotController.RiskSettings.RedBlack, WinClips(10),
                "win:1", "win:2", "win:3", "win:4", "win:5", "sbonus:win", "sbonus:lose", "move:num:bns");
            // Decor's out value is discarded.
            Decor(info, 0, 0, out _);
            // The bonus container starts hidden. BonusGameSwitcher and DoorGame share this node,
            // and the SuperBonus round sits under it.
            var bonus = Node("BonusGame", info.gameObject, "BonusGameContainer", false);
            bonus.AddComponent<Island.BonusGameSwitcher>();
            bonus.AddComponent<DoorGame>();
            var round = Node("SuperBonus", bonus);
            round.AddComponent<Island.SuperBonusGame>();
            round.AddComponent<Island.SBGSounds>();
            // Three lines, Line0 to Line2, each with an ID equal to its index.
            for (var id = 0; id < 3; id++)
            {
                var line = Button<Island.SBGLine>(round, "Line" + id);
                line.ID = id;
                line.Score = Label(line.gameObject, "Score");
                var man = Child<SpriteRenderer>(line.gameObject, "Man").gameObject;
                // A SpriteAnimator is added before the SBGManAnimator on the same Man node.
                man.AddComponent<SpriteAnimator>();
                line.ManAnimator = man.AddComponent<Island.SBGManAnimator>();
                // Each part name serves as both the sprite name and the field prefix: for example,
                // FailPart01 fills FailPart01Animation with a one-sprite sequence of FailPart01.
                // The collection initializer adds to the Sprites list the new AnimationSequence
                // already holds, so that list must exist after construction.
                foreach (var part in new[] { "FailPart01", "FailPart02", "FailPart03", "FailPart04", "WinPart01", "WinPart02" })
                {
                    Set(line.ManAnimator, part + "Animation", new AnimationSequence { Sprites = { Sprite.Create(part) } });
                }
            }
            return AutoFill(info.gameObject);
        }

        private static GameObject AlcatrazSlot()
        {
            var info = SlotPrefab("alcatraz", 10, SlotController.RiskSettings.RedBlack, new string[0], "main:bonus:start", "bonus:back",
                "superbonus:back", "bonus:move", "bonus:rock", "bonus:lose", "bonus:ghost", "superbonus:win", "superbonus:lose", "risk:wait");
            var root = info.gameObject;
            var main = info.mainGame;
            // Each Panel call gives a node name and its text. winLineInfo comes from WinPanel
            // instead.
            var box = Node("InfoBox", main).AddComponent<Alcatraz.InfoBoxMain>();
            Set(box, "bonusInfo", Panel(box.gameObject, "Bonus", "Бонусная игра!"));
            Set(box, "playToCredits", Panel(box.gameObject, "Play", "Играйте на кредиты!"));
            Set(box, "riskText", Panel(box.gameObject, "Risk", "Заберите выигрыш или рискните!"));
            Set(box, "winLineInfo", WinPanel(box));

            var dbl = Node("DoubleGame", root);
            // RedBlack returns the risk controller, which then gets the main game container.
            RedBlack(dbl, RiskStep(dbl, "Step")).mainGameContainer = main;
            var doubleBox = Node("InfoBox", dbl).AddComponent<Alcatraz.InfoBoxDouble>();
            // Here the value label is a sibling of the text panel under the info box.
            doubleBox.DoubleToText = Panel(doubleBox.gameObject, "Text", "Удвоить до");
            doubleBox.DoubleToValue = Label(doubleBox.gameObject, "Value");

            var bonus = Node("BonusGame", root, "BonusGameContainer", false);
            var game = bonus.AddComponent<Alcatraz.BonusController>();
            var rocks = Node("Rocks", bonus);
            Set(game, "bonusContainer", rocks);
            // Rock1 to Rock5 are wired to the buttons Rock1 to Rock5 in order. The cast makes the
            // list a List<Collider> rather than a List<BoxCollider>.
            var picks = new EventDelegate.Callback[] { game.Rock1, game.Rock2, game.Rock3, game.Rock4, game.Rock5 };
            Set(game, "rocksColliders", picks.Select((pick, n) => (Collider)Button(rocks, "Rock" + (n + 1), pick).GetComponent<BoxCollider>()).ToList());
            // Each name is both the node created under Rocks and the controller field that node
            // fills.
            foreach (var part in new[] { "shovel", "barrier", "barrierLevel1", "barrierLevel2", "barrierLevel3" })
            {
                Set(game, part, Node(part, rocks));
            }
            // Both the transform and the animator of the single Prisoner child are stored.
            var prisoner = Child<Animator>(rocks, "Prisoner");
            Set(game, "prisonerTransform", prisoner.transform);
            Set(game, "prisonerAnimator", prisoner);
            Set(game, "winLabel", Label(bonus, "Win"));
            Set(game, "winFullLabel", Label(bonus, "Total"));
            var raft = Node("Raft", bonus);
            Set(game, "superBonusContainer", raft);
            // Range(0, 5) gives the raft stages raft_0 to raft_4.
            Set(game, "raft", Enumerable.Range(0, 5).Select(n => Sprite.Create("raft_" + n)).ToList());
            Set(game, "raftRenderer", Child<SpriteRenderer>(raft, "Raft"));
            // Detail1 to Detail4 each get Left and Right child nodes and the prefix Log.
            Set(game, "details", Enumerable.Range(1, 4).Select(n =>
            {
                var detail = Child<Animator>(raft, "Detail" + n);
                return new Alcatraz.BonusController.RaftDetail { RootAnimator = detail, LeftObject = Node("Left", detail.gameObject), RightObject = Node("Right", detail.gameObject), prefix = "Log" };
            }).ToList());
            // The raft's Left and Right buttons call the two super-bonus choices, and their
            // BoxColliders are kept.
            Set(game, "leftCollider", Button(raft, "Left", game.SuperBonusChoiceLeft).GetComponent<BoxCollider>());
            Set(game, "rightCollider", Button(raft, "Right", game.SuperBonusChoiceRight).GetComponent<BoxCollider>());
            return AutoFill(root);
        }

        private static GameObject PirateSlot()
        {
            // The twelve listed names are followed by bonus:barrel:select:1 to
            // bonus:barrel:select:6. ToArray turns the joined sequence into one array argument.
            var info = SlotPrefab("pirate", 10, SlotController.RiskSettings.RedBlack, new string[0],
                new[] { "main:barrel:start", "main:chest:start:5", "bonus:barrel:win", "bonus:barrel:lose", "bonus:barrel:dice:stop", "bonus:barrel:gun",
                    "bonus:chest:open", "bonus:chest:win", "risk:wait", "risk:open", "risk:win", "risk:lose" }
                .Concat(Enumerable.Range(1, 6).Select(n => "bonus:barrel:select:" + n)).ToArray());
            var root = info.gameObject;
            var main = info.mainGame;
            // The Pirate node gets an Animator first, then MainController.
            var pirate = Node("Pirate", main);
            pirate.AddComponent<Animator>();
            pirate.AddComponent<Pirate.MainController>();
            var box = Node("InfoBox", main).AddComponent<Pirate.InfoBoxMain>();
            // The Common panel has empty text, and its own node gets the SpriteRenderer stored as
            // infoCommonRenderer.
            var common = Panel(box.gameObject, "Common", string.Empty);
            Set(box, "infoCommon", common);
            Set(box, "infoCommonRenderer", common.AddComponent<SpriteRenderer>());
            Set(box, "infoRisk", Panel(box.gameObject, "Risk", "Заберите выигрыш или рискните!"));
            Set(box, "infoBet", Panel(box.gameObject, "Bet", "Делайте ставки!"));
            var win = WinPanel(box);
            Set(box, "infoWin", win);
            // The Icons table sits inside the win panel, with Icon0 to Icon4 as its children; the
            // icon data comes from info.
            var table = Child<UITable>(win, "Icons");
            Set(box, "winLineTable", table);
            Set(box, "iconPlaces", Enumerable.Range(0, 5).Select(i => Child<UI2DSprite>(table.gameObject, "Icon" + i)).ToArray());
            Set(box, "icons", info.icons);

            var dbl = Node("DoubleGame", root);
            RedBlack(dbl, RiskStep(dbl, "Step")).mainGameContainer = main;
            // The Shaker sits on the DoubleGame node itself.
            dbl.AddComponent<Pirate.Shaker>();
            Set(Node("StepCounter", dbl).AddComponent<Pirate.RiskStepCounter>(), "numSprites", Digits("step_"));
            var doubleBox = Node("InfoBox", dbl).AddComponent<Pirate.InfoBoxDouble>();
            Set(doubleBox, "infoBox", Node("Box", doubleBox.gameObject));
            Set(doubleBox, "sn", Number(doubleBox.gameObject, "Value"));
            // RedButton and BlackButton are looked up by name under DoubleGame. Nothing in this
            // method creates them, so they must come from the calls above. If one were missing,
            // Find would return null and GetComponent would throw. Each click also calls
            // ChoiceIsMade.
            foreach (var choice in new[] { "RedButton", "BlackButton" })
            {
                dbl.transform.Find(choice).GetComponent<UIButton>().onClick.Add(new EventDelegate(doubleBox.ChoiceIsMade));
            }

            var bonus = Node("BonusGame", root, "BonusGameContainer", false);
            var changer = bonus.AddComponent<Pirate.BonusChanger>();
            // Barrels and Chests both start hidden, and BonusChanger chooses between them through
            // its bonuses array.
            var barrels = Node("Barrels", bonus, active: false);
            var chests = Node("Chests", bonus, active: false);
            // BonusRoot is a non-public nested type, so it is reached by reflection. GetNestedType
            // with only NonPublic finds it, and Array.CreateInstance makes a real BonusRoot[] so
            // the field accepts it. If the type were renamed or made public, GetNestedType would
            // return null and CreateInstance would throw.
            var rootType = typeof(Pirate.BonusChanger).GetNestedType("BonusRoot", BindingFlags.NonPublic);
            var roots = Array.CreateInstance(rootType, 2);
            // Entry 0 maps superBarrels to the barrels node and entry 1 maps superChests to
            // chests. Both Set calls fill an instance before SetValue stores it.
            roots.SetValue(Set(Set(Activator.CreateInstance(rootType), "bonusName", "superBarrels"), "bonusRoot", barrels), 0);
            roots.SetValue(Set(Set(Activator.CreateInstance(rootType), "bonusName", "superChests"), "bonusRoot", chests), 1);
            Set(changer, "bonuses", roots);

            var dice = barrels.AddComponent<Pirate.BarrelsBonusController>();
            Set(dice, "bonusChanger", changer);
            var ring = Node("Ring", barrels).AddComponent<Pirate.Barrels>();
            // Barrel0 to Barrel7 are placed at local x 0 to 7 under the ring.
            for (var n = 0; n < 8; n++)
            {
                Child<Animator>(ring.gameObject, "Barrel" + n).transform.localPosition = new Vector3(n, 0, 0);
            }
            Set(ring, "cover", Child<Animator>(barrels, "Cover"));
            Set(dice, "barrels", ring);
            // Both dice pass the controller and the method name SendRequest to Pick.
            Set(dice, "leftDice", Pick<Animator>(barrels, "LeftDice", dice, "SendRequest"));
            Set(dice, "rightDice", Pick<Animator>(barrels, "RightDice", dice, "SendRequest"));
            // There are four gem renderers, Gems0 to Gems3, and each gets a one-second counter on
            // its own node, in the same order.
            var gems = Enumerable.Range(0, 4).Select(n => Child<SpriteRenderer>(barrels, "Gems" + n)).ToArray();
            Set(dice, "gemsNumberRenderers", gems);
            Set(dice, "gemsNumberSprites", Digits("gems_"));
            Set(dice, "winAnimations", gems.Select(gem => Counted(gem.gameObject)).ToArray());

            var chest = chests.AddComponent<Pirate.ChestBonusController>();
            Set(chest, "bonusChanger", changer);
            Set(chest, "icons", info.icons);
            var reels = Node("Reels", chests);
            // Cell0 to Cell14 are made under Reels without being stored. The controller receives
            // only the parent and reaches the cells through it.
            for (var cell = 0; cell < 15; cell++)
            {
                Child<SpriteRenderer>(reels, "Cell" + cell);
            }
            Set(chest, "fakeReelParent", reels);
            // Chest1 to Chest5 each pass the controller and Open to Pick. Each chest node also
            // gets a Coef label and a one-second counter.
            Set(chest, "chests", Enumerable.Range(1, 5).Select(n =>
            {
                var animator = Pick<Animator>(chests, "Chest" + n, chest, "Open");
                Label(animator.gameObject, "Coef");
                Counted(animator.gameObject);
                return animator;
            }).ToArray());
            // A new array of five entries, all null.
            Set(chest, "chestScoreAnimations", new BonusWinAnimation[5]);
            return AutoFill(root);
        }

        /// <summary>
        /// A counter that moves a score into the win field over a second.
        /// </summary>
        private static BonusWinAnimation Counted(GameObject owner)
        {
            // The counter takes one second and sits on owner itself. Unlike Counter, it gets no
            // prev link, no sound name and no Score child.
            return Set(owner.AddComponent<BonusWinAnimation>(), "animationTime", 1f);
        }
    }
}
