/*
 * Builds four more slot prefabs and registers their builders, following the same pattern.
 * SlotPrefab gives the root and main container; then come the main-screen info box and characters,
 * a DoubleGame node with its risk controller and info box, and a hidden BonusGame node with two
 * rounds. Three prefabs take their pick count from ServerGame(key).BonusPicks, so the number of
 * hives, ropes and leaf lines follows that value. The win counters made by Counter are chained
 * through prev, each pointing at the one built before it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using UnitySlot;
using static Player.Build;
using Garage = Slots.Scripts.UI.Slots.Garage;

namespace Player
{
    /// <summary>
    /// The slot prefabs of Sweet Life (beehives, then the bears' door; the bear's red/black),
    /// Monkey (ropes, then the tables; five cards), Fairy Land 2 (the frog's leaves, then the
    /// crocodile's super bonus; red/black) and Garage (the keys and the boxes; five cards).
    /// </summary>
    public static partial class Scenes
    {
        private static void RegisterGames8b()
        {
            // Each key is paired with its builder as a delegate; the builder is not run here.
            Engine.RegisterPrefab("sweetlife", SweetLifeSlot);
            Engine.RegisterPrefab("monkey", MonkeySlot);
            Engine.RegisterPrefab("fairyland2", FairyLandSlot);
            Engine.RegisterPrefab("garage", GarageSlot);
        }

        private static GameObject SweetLifeSlot()
        {
            // bonus:count appears in this list, and it is the name that Counter gives each counter
            // it makes.
            var info = SlotPrefab("sweetlife", 10, SlotController.RiskSettings.RedBlack, WinClips(10), "main:bonus:start",
                "bonus:hit", "bonus:win", "bonus:buzz", "bonus:open", "bonus:door:win", "bonus:count", "risk:hit", "risk:buzz", "risk:win");
            var root = info.gameObject;
            var main = info.mainGame;
            var box = Node("InfoBox", main).AddComponent<SweetLife.InfoBoxMain>();
            Set(box, "infoSprite", Child<SpriteRenderer>(box.gameObject, "Sprite"));
            Set(box, "playToCredits", Panel(box.gameObject, "PlayToCredits", "Играйте на кредиты!"));
            Set(box, "riskText", Panel(box.gameObject, "Risk", "Заберите выигрыш или рискните!"));
            var win = Node("Win", box.gameObject);
            Set(box, "winLineInfo", win);
            Set(box, "lineNumberLabel", Child<SpriteRenderer>(win, "LineNumber"));
            // There is one sprite per line number plus one: with N entries in info.linesIndex, the
            // sprites run from line_0 to line_N.
            Set(box, "lineNumberFont", Enumerable.Range(0, info.linesIndex.Length + 1).Select(n => Sprite.Create("line_" + n)).ToArray());
            Set(box, "lineScoreLabel", Label(win, "LineScore"));
            Child<Animator>(main, "Bear").gameObject.AddComponent<SweetLife.MainBearAnimator>();

            var dbl = Node("DoubleGame", root);
            // infoRoot is the DoubleTo panel, and the value label is made as its child.
            var dblBox = Node("InfoBox", dbl).AddComponent<SweetLife.InfoBoxDouble>();
            dblBox.infoRoot = Panel(dblBox.gameObject, "DoubleTo", "Удвоить до");
            dblBox.DoubleToValue = Label(dblBox.infoRoot, "Value");
            var scene = Node("Scene", dbl);
            var tree = Node("Tree", scene).AddComponent<SweetLife.DoubleTreeAnimator>();
            // There are three part renderers, Part0 to Part2, but four sprites, tree_0 to tree_3.
            Set(tree, "treePartRenderers", Enumerable.Range(0, 3).Select(i => Child<SpriteRenderer>(tree.gameObject, "Part" + i)).ToArray());
            Set(tree, "treePartSprites", Enumerable.Range(0, 4).Select(i => Sprite.Create("tree_" + i)).ToArray());
            // The red/black animator sits on the Scene node and links the arrows, the tree, the
            // bear, both beehives, the leaves and the double info box.
            var bear = scene.AddComponent<SweetLife.RedBlackAnimator>();
            Set(bear, "arrows", Node("Arrows", scene));
            Set(bear, "tree", tree);
            Set(bear, "bear", Child<Animator>(scene, "Bear"));
            Set(bear, "leftBeehave", Child<Animator>(scene, "LeftBeehive"));
            Set(bear, "rightBeehave", Child<Animator>(scene, "RightBeehive"));
            Set(bear, "Leaves", Child<Animator>(scene, "Leaves"));
            Set(bear, "infoBoxDouble", dblBox);
            // The risk controller is the Controller child of DoubleGame. Its animator is the bear
            // scene, and its result message is the Result sprite.
            var risk = Child<RedBlackRiskController>(dbl, "Controller");
            risk.stepController = RiskStep(dbl, "Step");
            risk.doubleGameContainer = dbl;
            risk.mainGameContainer = main;
            Set(risk, "animator", bear);
            Set(risk, "resultMessage", Child<SpriteRenderer>(dbl, "Result"));
            // The red and black buttons each call the controller's choice and then name the bear's
            // OnMadeChoice.
            Button(dbl, "RedButton", risk.RedChoice, bear.OnMadeChoice);
            Button(dbl, "BlackButton", risk.BlackChoice, bear.OnMadeChoice);

            // BonusGame starts hidden. Beehives is active, Bears is hidden, and both the safe
            // controller and the door controller hold both roots.
            var bonus = Node("BonusGame", root, "BonusGameContainer", false);
            var safeRoot = Node("Beehives", bonus);
            var doorRoot = Node("Bears", bonus, active: false);
            var safe = safeRoot.AddComponent<SweetLife.SafeController>();
            Set(safe, "bearPeeps", Child<Animator>(safeRoot, "BearPeeps"));
            Set(safe, "bearCrawls", Child<Animator>(safeRoot, "BearCrawls"));
            Set(safe, "DoorRoot", doorRoot);
            Set(safe, "SafeRoot", safeRoot);
            Set(safe, "shadow", Child<SpriteRenderer>(safeRoot, "Shadow"));
            // BonusPicks sets both the hive count and the shadow sprite count: with 5, hives
            // Beehive0 to Beehive4 and sprites shadow_0 to shadow_4. With 0, the row and the array
            // are both empty.
            var picks = ServerGame("sweetlife").BonusPicks;
            Set(safe, "shadowSprites", Enumerable.Range(0, picks).Select(i => Sprite.Create("shadow_" + i)).ToArray());
            // counter carries each hive's counter into the next pass. Hive 0's counter therefore
            // has a null prev, and hive i's points at hive i-1's.
            BonusWinAnimation counter = null;
            for (var i = 0; i < picks; i++)
            {
                var button = Node("Beehive" + i, safeRoot);
                // Integer division centres the row: with 5 picks x runs from -2 to 2, and with 4
                // it runs from -2 to 1.
                button.transform.localPosition = new Vector3(i - picks / 2, 0, 0);
                button.AddComponent<Animator>();
                var hive = button.AddComponent<SweetLife.SafeBeehive>();
                // Touch gets the root, the hive node, the method name OnTouch and the hive itself.
                Touch(safeRoot, hive.gameObject, "OnTouch", hive);
                // A hive's index equals its position in the row.
                Set(hive, "index", i);
                Set(hive, "score", Label(hive.gameObject, "Coef"));
                Set(hive, "scoreAnimation", counter = Counter(hive.gameObject, counter));
            }
            var door = doorRoot.AddComponent<SweetLife.DoorController>();
            Set(door, "doorRoot", doorRoot);
            Set(door, "safeRoot", safeRoot);
            Set(door, "bear", Child<Animator>(doorRoot, "Bear"));
            var warp = Child<Animator>(doorRoot, "Warp");
            Set(door, "warpRoot", warp.transform);
            Set(door, "warp", warp);
            Set(door, "arrows", Node("Arrows", doorRoot));
            Set(door, "leftScore", Label(doorRoot, "LeftScore"));
            Set(door, "rightScore", Label(doorRoot, "RightScore"));
            // The door's win counter is the Score child of Bears and starts its own chain with a
            // null prev.
            Set(door, "winScore", Counter(doorRoot, null));
            // The Left and Right buttons call the door's two touch handlers.
            Button(doorRoot, "Left", door.LeftTouch);
            Button(doorRoot, "Right", door.RightTouch);
            return AutoFill(root);
        }

        private static GameObject MonkeySlot()
        {
            var info = SlotPrefab("monkey", 10, SlotController.RiskSettings.FiveCards, WinClips(10), "main:bonus:start_music",
                "bonus:eat", "bonus:hit", "bonus:raise_score", "bonus:count", "bonus:door:music", "bonus:door:open", "bonus:door:lose", "bonus:door:win",
                "risk:win", "risk:lose", "risk:forward");
            var root = info.gameObject;
            Child<Animator>(info.mainGame, "Monkey").gameObject.AddComponent<Monkey.MainAnimator>();

            var dbl = Node("DoubleGame", root);
            var monkey = Child<Animator>(dbl, "Monkey").gameObject.AddComponent<Monkey.DoubleAnimator>();
            // Range(1, MAX_DOUBLES_COUNT + 1) gives MAX_DOUBLES_COUNT + 1 sprites, from risk_1 up
            // to risk_(MAX_DOUBLES_COUNT + 1).
            Set(monkey, "riskNumbers", Enumerable.Range(1, RiskStepController.MAX_DOUBLES_COUNT + 1).Select(i => Sprite.Create("risk_" + i)).ToArray());
            Set(monkey, "riskNumberRenderer", Child<SpriteRenderer>(monkey.gameObject, "RiskNumber"));
            // FiveCards takes DoubleGame, the monkey animator and the Step controller, and the
            // risk controller it returns gets the main container.
            FiveCards(dbl, monkey, RiskStep(dbl, "Step")).mainGameContainer = info.mainGame;

            var bonus = Node("BonusGame", root, "BonusGameContainer", false);
            var ropes = Node("Ropes", bonus);
            var tables = Node("Tables", bonus);
            // The ClipEvents lookup below needs that component on the node Animated returns;
            // otherwise GetComponent gives null and the chain fails.
            var game = Animated(bonus, "Monkey").AddComponent<Monkey.BonusController>();
            // Each On pairs a clip name and a time with a method name: Pull at 0.5 with
            // ShiftAnimation, Swallow at 2.5 with UnblockRopes, and Blow at 2 with
            // EndBlowWithHelmet. If("helmet") is chained after the Blow entry.
            game.GetComponent<ClipEvents>().On("Pull", 0.5f, "ShiftAnimation").On("Swallow", 2.5f, "UnblockRopes").On("Blow", 2, "EndBlowWithHelmet").If("helmet");
            Set(game, "ropesRoot", ropes);
            Set(game, "SecondGame", tables);
            Set(game, "FindPrize", Panel(bonus, "FindPrize", "Найдите приз!"));
            Set(game, "stuff", Child<Animator>(bonus, "Stuff").transform);
            // BonusPicks sets both the rope count and the length of scores.
            var picks = ServerGame("monkey").BonusPicks;
            var scores = new BonusWinAnimation[picks];
            for (var i = 0; i < picks; i++)
            {
                var node = Node("Rope" + i, ropes);
                // As with the hives, integer division centres the ropes around x = 0.
                node.transform.localPosition = new Vector3(i - picks / 2, 0, 0);
                node.AddComponent<Animator>();
                var rope = node.AddComponent<Monkey.Rope>();
                // The first rope's counter has a null prev, and each later one points at the
                // counter before it. Storing it in scores is what lets the next pass read it.
                Set(rope, "scoreAnimation", scores[i] = Counter(node, i > 0 ? scores[i - 1] : null));
                Set(rope, "rope", node.transform);
                var score = Label(node, "Coef");
                // The label gets a TweenPosition, and the rope holds the label's transform.
                score.gameObject.AddComponent<TweenPosition>();
                Set(rope, "score", score.transform);
                // Touch links the rope node to the method name PullRope on this rope.
                Touch(game.gameObject, node, "PullRope", rope);
            }
            Set(game, "ropeScores", scores);
            // The two tables sit at x = 2i - 1, that is -1 and 1.
            for (var i = 0; i < 2; i++)
            {
                var node = Node("Table" + i, tables);
                node.transform.localPosition = new Vector3(2 * i - 1, 0, 0);
                node.AddComponent<Animator>();
                var table = node.AddComponent<Monkey.Table>();
                // Each table has its own counter with a null prev.
                Set(table, "winAnimation", Counter(node, null));
                Set(table, "score", Label(node, "Coef"));
                Set(table, "scoreTween", Child<TweenRotation>(node, "Turn"));
                Touch(game.gameObject, node, "TapOnTable", table);
            }
            return AutoFill(root);
        }

        private static GameObject FairyLandSlot()
        {
            var info = SlotPrefab("fairyland2", 10, SlotController.RiskSettings.RedBlack, WinClips(10), "main:bonus:start", "bonus:background",
                "bonus:showwin", "bonus:die", "superbonus:background", "superbonus:win", "superbonus:die", "risk:wait");
            var root = info.gameObject;
            var box = Node("InfoBox", info.mainGame).AddComponent<FairyLand2.InfoBoxMain>();
            Set(box, "bonusInfo", Panel(box.gameObject, "Bonus", "Бонусная игра!"));
            Set(box, "playToCredits", Panel(box.gameObject, "PlayToCredits", "Играйте на кредиты!"));
            Set(box, "riskText", Panel(box.gameObject, "Risk", "Заберите выигрыш или рискните!"));
            var win = Node("Win", box.gameObject);
            Set(box, "winLineInfo", win);
            Set(box, "lineNumberLabel", Label(win, "LineNumber"));
            Set(box, "lineScoreLabel", Label(win, "LineScore"));

            var dbl = Node("DoubleGame", root);
            RedBlack(dbl, RiskStep(dbl, "Step")).mainGameContainer = info.mainGame;
            var dblBox = Node("InfoBox", dbl).AddComponent<FairyLand2.InfoBoxDouble>();
            dblBox.DoubleToText = Panel(dblBox.gameObject, "DoubleTo", "Удвоить до");
            // Here the value label is nested under the DoubleTo panel.
            dblBox.DoubleToValue = Label(dblBox.DoubleToText, "Value");

            var bonus = Node("BonusGame", root, "BonusGameContainer", false);
            // One InfoBoxBonus is shared by the leaves round and the super bonus.
            var infoBox = Node("InfoBox", bonus).AddComponent<InfoBoxBonus>();
            Set(infoBox, "winLabel", Label(infoBox.gameObject, "Win"));
            Set(infoBox, "winFullLabel", Label(infoBox.gameObject, "Total"));
            var pond = Node("Leaves", bonus);
            var super = Node("SuperBonus", bonus, active: false);
            // The frog's transform is stored as leafTransform, and its animator as frogAnimator.
            var frog = Child<Animator>(pond, "Frog");
            var game = pond.AddComponent<FairyLand2.BonusController>();
            Set(game, "superbonus", super);
            Set(game, "leafTransform", frog.transform);
            Set(game, "frogAnimator", frog);
            Set(game, "infoBoxBonus", infoBox);
            // Every line reuses these five callbacks, so within a line, leaf i always calls Leafi.
            var leaves = new EventDelegate.Callback[] { game.Leaf0, game.Leaf1, game.Leaf2, game.Leaf3, game.Leaf4 };
            var count = ServerGame("fairyland2").BonusPicks;
            // There is one line per pick: Line n is placed at local y n + 1, so with 3 picks the
            // lines sit at y 1, 2 and 3.
            Set(game, "lines", Enumerable.Range(0, count).Select(n =>
            {
                var line = Node("Line" + n, pond);
                line.transform.localPosition = new Vector3(0, n + 1, 0);
                // winLabel comes from the initializer, while lineRoot and leafs are filled by Set,
                // which returns the Line so the calls can nest. Each leaf button gets an Animator,
                // and leafs holds the leaf objects in order Leaf0 to Leaf4.
                return Set(Set(new FairyLand2.BonusController.Line { winLabel = Label(line, "Win") }, "lineRoot", line), "leafs",
                    leaves.Select((leaf, i) => Button(line, "Leaf" + i, leaf).gameObject).Select(leaf => leaf.AddComponent<Animator>().gameObject).ToArray());
            }).ToArray());
            // There is one hidden LineWin label per line, each with XBet and Coef labels.
            Set(game, "lineWin", Enumerable.Range(0, count).Select(n =>
            {
                var label = Node("LineWin" + n, pond, active: false).AddComponent<FairyLand2.WinLabel>();
                Set(label, "xbet", Label(label.gameObject, "XBet"));
                Set(label, "coef", Label(label.gameObject, "Coef"));
                return label;
            }).ToArray());

            // The crocodile controller sits on the hidden SuperBonus node itself.
            var croc = super.AddComponent<FairyLand2.SuperBonusController>();
            Set(croc, "infoBoxBonus", infoBox);
            // GetComponent<Collider> accepts any collider type on the button.
            Set(croc, "rightCollider", Button(super, "Right", croc.SelectRight).GetComponent<Collider>());
            Set(croc, "leftCollider", Button(super, "Left", croc.SelectLeft).GetComponent<Collider>());
            Set(croc, "rightRenderer", Child<SpriteRenderer>(super, "RightEyes"));
            Set(croc, "leftRenderer", Child<SpriteRenderer>(super, "LeftEyes"));
            Set(croc, "frogSprite", Sprite.Create("frog"));
            Set(croc, "crocSprite", Sprite.Create("croc"));
            // The Won node holds the super bonus's Coef label.
            var won = Node("Won", super);
            Set(croc, "winObject", won);
            Set(croc, "winLabel", Label(won, "Coef"));
            Set(croc, "findFrog", Panel(super, "FindFrog", "Найдите лягушку!"));
            return AutoFill(root);
        }

        private static GameObject GarageSlot()
        {
            var info = SlotPrefab("garage", 10, SlotController.RiskSettings.FiveCards, WinClips(10), "main:win:iconkey2", "main:win:iconbox",
                "main:win:iconlock", "bonus:selectkey:ticktack", "bonus:selectkey:boxopen", "bonus:selectkey:openlock", "bonus:selectkey:showwin",
                "bonus:selectkey:win", "bonus:selectkey:windone", "bonus:movenums", "bonus:selectbox:open", "bonus:selectbox:redrectplus",
                "bonus:selectbox:redrectmax", "bonus:selectbox:lose", "risk:forward");
            // Each server super game becomes a BonusGameData, with only Symbol and Keyword copied.
            info.superGames = ServerGame("garage").Supers.Select(game => new BonusGameData { Symbol = game.Symbol, Keyword = game.Keyword }).ToArray();
            var root = info.gameObject;
            var main = info.mainGame;
            var box = Node("InfoBox", main).AddComponent<Garage.ReelsInfoBoxController>();
            // The order of these names sets the indexes used below: index 2 is WinLine and index 5
            // is SuperLock.
            var states = new[] { "Idle", "Spin", "WinLine", "Double", "BonusLock", "SuperLock", "SpinAfterBoxes" }.Select(state => Node(state, box.gameObject)).ToArray();
            Set(box, "stateObjects", states);
            box.LineNumberLabel = Label(states[2], "LineNumber");
            box.LineScoreLabel = Label(states[2], "LineScore");
            var keys = states[5].AddComponent<Garage.ReelsInfoBoxSuperKeyState>();
            // There is one arrow per DOUBLE_KEYS_FOR_SUPER_KEY. Each comes from Animated, gets a
            // SpriteRenderer, and has its Animator kept.
            Set(keys, "arrows", Enumerable.Range(0, Garage.BonusGameKeys.DOUBLE_KEYS_FOR_SUPER_KEY).Select(i => Animated(states[5], "Arrow" + i)).Select(arrow =>
            {
                arrow.AddComponent<SpriteRenderer>();
                return arrow.GetComponent<Animator>();
            }).ToArray());
            // Two backgrounds, with keys_back first and super_key_back second.
            Set(keys, "backForSuperKeyInfo", new[] { Sprite.Create("keys_back"), Sprite.Create("super_key_back") });
            Set(keys, "backForSuperKey", Child<SpriteRenderer>(states[5], "Back"));
            // The main-screen man's animator is the ManFigure child of the main game.
            Set(Node("Man", main).AddComponent<Garage.ManAnimator>(), "manAnimator", Child<Animator>(main, "ManFigure"));
            var lights = Node("Lights", main).AddComponent<Garage.GameObjectsBlinker>();
            Set(lights, "blinkShow", Node("On", lights.gameObject));
            Set(lights, "blinkHide", Node("Off", lights.gameObject));
            // enableIfReelsStopped gets the Stopped node and disableIfReelsStopped gets the
            // Spinning node, each as a one-element array.
            var fronts = Node("Foregrounds", main).AddComponent<UnitySlot.Garage.ReelsForegroundsController>();
            Set(fronts, "enableIfReelsStopped", new[] { Node("Stopped", fronts.gameObject) });
            Set(fronts, "disableIfReelsStopped", new[] { Node("Spinning", fronts.gameObject) });

            var dbl = Node("DoubleGame", root);
            // The double round has its own ManAnimator, with its own ManFigure under DoubleGame.
            var man = Node("Man", dbl).AddComponent<Garage.ManAnimator>();
            Set(man, "manAnimator", Child<Animator>(dbl, "ManFigure"));
            var cloud = Node("Cloud", dbl).AddComponent<Garage.DoubleCloudAnimator>();
            Set(cloud, "cloud", Child<Animator>(cloud.gameObject, "Cloud"));
            var dblBox = Node("InfoBox", dbl).AddComponent<Garage.DoubleInfoBoxAnimator>();
            Set(dblBox, "waitForPlayer", Panel(dblBox.gameObject, "Wait", "Выберите карту"));
            Set(dblBox, "showWhenLoss", Panel(dblBox.gameObject, "Lose", "Проигрыш"));
            Set(dblBox, "showWhenWin", Panel(dblBox.gameObject, "Win", "Выигрыш удвоен!"));
            // The panels Step1 to StepN are made, where N is MAX_DOUBLES_COUNT.
            Set(dblBox, "stepRiskValues", Enumerable.Range(1, RiskStepController.MAX_DOUBLES_COUNT).Select(i => Panel(dblBox.gameObject, "Step" + i, "Шаг " + i)).ToArray());
            // The cloud and the double info box become the man's child animators, so both must be
            // CharacterAnimator.
            Set(man, "childAnimators", new CharacterAnimator[] { cloud, dblBox });
            FiveCards(dbl, man, RiskStep(dbl, "Step")).mainGameContainer = main;

            var bonus = Node("BonusGame", root, "BonusGameContainer", false);
            // Setting a component's name renames its GameObject, so the Keys node is called
            // selectKey from here on, and the children made below attach to it.
            var lockGame = Node("Keys", bonus).AddComponent<Garage.BonusGameKeys>();
            lockGame.name = "selectKey";
            var lockRoot = lockGame.gameObject;
            // Box0 is wired to OnPressedLeftBox and Box1 to OnPressedRightBox, by their index in
            // this array.
            var chests = new[] { "OnPressedLeftBox", "OnPressedRightBox" }.Select((pick, i) =>
            {
                var chest = Animated(lockRoot, "Box" + i);
                Touch(lockRoot, chest, pick);
                return chest;
            }).ToArray();
            var superKey = Node("SuperKey", lockRoot);
            Touch(lockRoot, superKey, "OnPressedSuperKey");
            // Append puts the super key last, so the colliders run Box0, Box1, SuperKey. The cast
            // makes the result a Collider[].
            Set(lockGame, "colliders", chests.Append(superKey).Select(pick => (Collider)pick.GetComponent<BoxCollider>()).ToArray());
            Set(lockGame, "superKey", superKey);
            Set(lockGame, "boxes", chests.Select(chest => chest.GetComponent<Animator>()).ToArray());
            // There are LOCKS_COUNT locks and LOCKS_COUNT coefficient numbers, each made with
            // Number(..., 2).
            Set(lockGame, "locks", Enumerable.Range(0, Garage.BonusGameKeys.LOCKS_COUNT).Select(i => Child<Animator>(lockRoot, "Lock" + i)).ToArray());
            Set(lockGame, "coeffNumbers", Enumerable.Range(0, Garage.BonusGameKeys.LOCKS_COUNT).Select(i => Number(lockRoot, "Coef" + i, 2)).ToArray());
            Set(lockGame, "inviteBlock", Node("InviteBlock", lockRoot).transform);
            Set(lockGame, "inviteObjects", new[] { Panel(lockRoot, "Invite", "Выберите ящик с ключом") });
            // Place i is given the offset i - 2, so Place0 gets -2 and Place2 gets 0.
            Set(lockGame, "inviteBlockPositions", Enumerable.Range(0, Garage.BonusGameKeys.LOCKS_COUNT).Select(i => At(lockRoot, "Place" + i, i - 2, 0)).ToArray());
            // Two titles: the first is for the first lock and the second for every lock after it.
            Set(lockGame, "pressButtonsTitles", new[] { Panel(lockRoot, "PressFirst", "Откройте первый замок"), Panel(lockRoot, "PressNext", "Откройте следующий замок") });
            var gates = Child<Animator>(lockRoot, "Gates");
            gates.gameObject.AddComponent<SpriteRenderer>();
            Set(lockGame, "gates", gates);
            // Two car nodes, Car0 and Car1.
            Set(lockGame, "cars", new[] { Node("Car0", lockRoot), Node("Car1", lockRoot) });
            Set(lockGame, "prizeWinValue", Label(lockRoot, "Prize"));

            var boxGame = Node("Boxes", bonus).AddComponent<Garage.BonusGameBoxes>();
            // As with selectKey, this renames the Boxes node to selectBox.
            boxGame.name = "selectBox";
            var boxRoot = boxGame.gameObject;
            // Box0 to Box4 name the handlers OnPressed1 to OnPressed5, so the handler number is
            // the index plus one.
            var picks = Enumerable.Range(0, 5).Select(i =>
            {
                var pick = Animated(boxRoot, "Box" + i);
                Touch(boxRoot, pick, "OnPressed" + (i + 1));
                return pick;
            }).ToArray();
            Set(boxGame, "colliders", picks.Select(pick => (Collider)pick.GetComponent<BoxCollider>()).ToArray());
            Set(boxGame, "closedBoxes", picks.Select(pick => pick.GetComponent<Animator>()).ToArray());
            // Opened0 to Opened4, coefficients and flags all take their length from picks, which
            // is five.
            Set(boxGame, "openedBoxes", Enumerable.Range(0, picks.Length).Select(i => Child<Animator>(boxRoot, "Opened" + i)).ToArray());
            // One flag per box, all starting false.
            Set(boxGame, "openedBoxesFlags", new bool[picks.Length]);
            Set(boxGame, "redCoeffs", Enumerable.Range(0, picks.Length).Select(i => Number(boxRoot, "Coef" + i, 2)).ToArray());
            // There are three columns, each with a base node and a prize number.
            Set(boxGame, "redColumns", Enumerable.Range(0, 3).Select(i => Child<Animator>(boxRoot, "Column" + i)).ToArray());
            Set(boxGame, "redColumnsBase", Enumerable.Range(0, 3).Select(i => Node("ColumnBase" + i, boxRoot)).ToArray());
            Set(boxGame, "redColumnPrizes", Enumerable.Range(0, 3).Select(i => Number(boxRoot, "ColumnPrize" + i, 2)).ToArray());
            // The MainBonusController on BonusGame lists the key round first and the box round
            // second.
            Set(bonus.AddComponent<MainBonusController>(), "superGames", new BonusGameBase[] { lockGame, boxGame });
            return AutoFill(root);
        }

        /// <summary>
        /// A bonus game's counter of a win into the info bar, after the one before it.
        /// </summary>
        private static BonusWinAnimation Counter(GameObject owner, BonusWinAnimation prev)
        {
            // The counter is the Score child of owner, and prev may be null when it starts a
            // chain.
            var counter = Child<BonusWinAnimation>(owner, "Score");
            Set(counter, "prev", prev);
            Set(counter, "animationTime", 0.5f);
            // Both prefabs that use Counter include bonus:count in their SlotPrefab lists.
            Set(counter, "audioClipName", "bonus:count");
            return counter;
        }
    }
}
