/*
 * Builds four slot game prefabs in code, each with a five-card risk game and a two-stage pick
 * bonus. RegisterGames8c maps each id to a builder. Every builder gets the slot shell from
 * PickSlot, puts the main-game info box and characters on info.mainGame, builds the risk game
 * under a DoubleGame node, then makes the bonus with PickBonus and wires picks and child arrays
 * into its fields. Set, Parts and Many fill fields by name through reflection, so every string
 * must match a field on the component type. Each builder ends with AutoFill on the root, after
 * everything is attached.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Hosting;
using UnitySlot;
using static Player.Build;
using H = Slots.Scripts.UI.Slots.Haunter;
using K = Slots.Scripts.UI.Slots.Keks;
using M = Slots.Scripts.UI.Slots.Monkey2;
using R = Slots.Scripts.UI.Slots.Resident;

namespace Player
{
    /// <summary>
    /// The slots whose bonus is two pick stages (Haunter's caps and covers, Keks' ovens and
    /// bushes, Monkey2's ropes and places, Resident's safes and doors) and whose risk game is the
    /// five cards with their own cards and characters.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Each id is both the key the engine asks for and the server game id, because PickSlot
        /// looks the game up by the same string.
        /// </summary>
        private static void RegisterGames8c()
        {
            Engine.RegisterPrefab("haunter", Haunter);
            Engine.RegisterPrefab("keks", Keks);
            Engine.RegisterPrefab("monkey2", Monkey2);
            Engine.RegisterPrefab("resident", Resident);
        }

        private static GameObject Haunter()
        {
            // PickSlot always appends "move:num:bns", so this list holds only the game's own
            // sounds.
            var info = PickSlot("haunter", "main:win:freegame", "bonus:opencap:win", "bonus:opencap:lose", "bonus:stage2:initmusic", "bonus:stage2:tiktak",
                "bonus:stage2:win", "bonus:stage2:lose", "bonus:stage2:winmusic");
            var root = info.gameObject;
            // Gives the main game the shared line info box (Idle and WinLine panels with line
            // number and score labels) and an H.ManAnimator beside the reels.
            LineBox<H.ReelsInfoBoxController, H.ManAnimator>(info);
            var dbl = Node("DoubleGame", root);
            // The step controller fills stepNumbers with MAX_DOUBLES_COUNT children. Each card
            // gets a HaunterCardController with three parts, and then extra arrays:
            // TopCards0..TopCards3 and BottomCards0..BottomCards3, plus 13 entries in each of the
            // four coloured centre arrays.
            FiveCards(dbl, Node("Man", dbl).AddComponent<H.ManDoubleAnimator>(), Step<HaunterRiskStepController>(dbl, "stepNumbers"), card =>
            {
                var face = Card<HaunterCardController>(card, 3);
                Many(face, card, 4, "TopCards", "BottomCards");
                Many(face, card, 13, "CenterYellowCards", "CenterGreenCards", "CenterBlueCards", "CenterRedCards");
                return face;
            }).mainGameContainer = info.mainGame;
            // objState becomes [Bet, Lose] in that order, so index 0 is the Bet panel.
            States(Node("InfoBox", dbl).AddComponent<H.DoubleInfoBoxController>(), "objState", "Bet", "Lose");

            var game = PickBonus<H.BonusGame>(info, out var stages);
            // Makes Cap1..Cap5 in Stage1, each a button that calls OnPressedCap1..OnPressedCap5 on
            // the bonus game.
            var caps = Picks(game, stages[0], "Cap", 5);
            // colliders holds the five caps only. The two covers are stored through dashCovers,
            // and the BonusOver collider goes in its own field.
            Set(game, "colliders", caps);
            Parts(game, "stage1Caps", caps);
            // Five children, CapsCoeffs0..CapsCoeffs4, are made under Stage1, each built according
            // to the element type of CapsCoeffs.
            Many(game, stages[0], 5, "CapsCoeffs");
            // The covers call OnPressedLeftCover and OnPressedRightCover.
            Parts(game, "dashCovers", Picks(game, stages[1], "LeftCover", "RightCover"));
            Many(game, stages[1], 2, "dashAni", "dashBones", "lightedArrows");
            // WinValue sits on the bonus game's own object rather than under either stage.
            Set(game, "WinValue", Number(game.gameObject, "WinValue"));
            Set(game, "bonusOverCollider", Child<BoxCollider>(stages[1], "BonusOver"));
            return AutoFill(root);
        }

        private static GameObject Keks()
        {
            var info = PickSlot("keks", "main:win:freegame", "bonus:open", "bonus:win", "bonus:tostage2", "bonus:stage2:win", "bonus:stage2:lose");
            var root = info.gameObject;
            var box = Node("InfoBox", info.mainGame).AddComponent<K.ReelsInfoBoxController>();
            // Index 1 of the returned panels is WinLine. IconBox fills it with the line number,
            // score and five icon renderers, and takes info.icons as the reel symbol sprites.
            IconBox(box, States(box, "stateObjects", "Idle", "WinLine")[1], info.icons);
            // These main-game Cat and Granny components are separate instances from those made
            // under the risk game's Characters node.
            Node("Cat", info.mainGame).AddComponent<K.Cat_Animation_Logic>();
            Node("Granny", info.mainGame).AddComponent<K.Granny_Animation_Logic>();

            var dbl = Node("DoubleGame", root);
            var step = Node("Step", dbl).AddComponent<K.KeksRiskStepController>();
            // stepNumber is a single number named Number on the step itself, not an array of step
            // objects as in Haunter and Resident.
            Set(step, "stepNumber", Number(step.gameObject, "Number"));
            var characters = Node("Characters", dbl).AddComponent<K.DoubleGameCharacterAnimator>();
            // The character animator reaches its two logic components through these fields, which
            // are assigned directly rather than by reflection.
            characters.grannyLogic = Node("Granny", characters.gameObject).AddComponent<K.Granny_Animation_Logic>();
            characters.catLogic = Node("Cat", characters.gameObject).AddComponent<K.Cat_Animation_Logic>();
            // A plain CardController with two parts, Part0 and Part1.
            FiveCards(dbl, characters, step, card => Card<CardController>(card, 2)).mainGameContainer = info.mainGame;
            var doubleBox = Node("InfoBox", dbl).AddComponent<K.DoubleInfoBoxController>();
            // States returns [Bet, Lose]. doubleToValues gets a single entry, doubleToValues0,
            // under the Bet panel.
            Many(doubleBox, States(doubleBox, "objState", "Bet", "Lose")[0], 1, "doubleToValues");

            var game = PickBonus<K.BonusGame>(info, out var stages);
            var ovens = Picks(game, stages[0], "Oven", 5);
            var bushes = Picks(game, stages[1], "Bush", 2);
            // colliders lists the five ovens first and then the two bushes, so index 5 is Bush1
            // and index 6 is Bush2.
            Set(game, "colliders", ovens.Concat(bushes).ToArray());
            Parts(game, "ovens", ovens);
            // Each oven's object also gets a SpriteRenderer showing the oven sprite.
            Array.ForEach(ovens, oven => oven.gameObject.AddComponent<SpriteRenderer>().sprite = Sprite.Create("oven"));
            // Makes three arrays of five under Stage1, for example ovenStuffs0..ovenStuffs4.
            Many(game, stages[0], 5, "ovenStuffs", "ovenPrizes", "grannyPositions");
            Many(game, stages[1], 2, "grannies2", "granny2Points", "arrows", "wolfPoints");
            // stage2WinPrize is the number named Prize under Stage2.
            Set(game, "stage2WinPrize", Number(stages[1], "Prize"));
            return AutoFill(root);
        }

        private static GameObject Monkey2()
        {
            var info = PickSlot("monkey2", "main:bonus:start_music", "bonus:eat", "bonus:hit", "bonus:door:win", "bonus:door:lose");
            var root = info.gameObject;
            var box = Node("InfoBox", info.mainGame).AddComponent<M.ReelsInfoBoxController>();
            // There are five panels here. Index 1 is again WinLine, the one IconBox fills.
            IconBox(box, States(box, "stateObjects", "Idle", "WinLine", "TakeOrWin", "Rotate1", "Rotate2")[1], info.icons);
            var monkey = Node("Monkey", info.mainGame).AddComponent<M.MonkeyController>();
            // The Animator comes from a child named Animator under the Monkey node, and that child
            // also gets a SpriteRenderer.
            var animator = Child<Animator>(monkey.gameObject, "Animator");
            animator.gameObject.AddComponent<SpriteRenderer>();
            Set(monkey, "animator", animator);
            // The Mushroom node sits on the main game, not under Monkey. The monkey reaches it
            // only through this field.
            Set(monkey, "mushroomAniController", Node("Mushroom", info.mainGame).AddComponent<M.MushroomAnimatorController>());
            Node("Butterfly", info.mainGame).AddComponent<M.ButterflyController>();

            var dbl = Node("DoubleGame", root);
            var doubleBox = Node("InfoBox", dbl).AddComponent<M.DoubleInfoBoxAnimator>();
            // showWhenWin stores the GameObject of the Win child, not its Animator.
            Set(doubleBox, "showWhenWin", Child<Animator>(doubleBox.gameObject, "Win").gameObject);
            Set(doubleBox, "doubleToValue", Number(doubleBox.gameObject, "DoubleTo"));
            // The risk step comes from RiskStep, and the cards are plain two-part CardControllers.
            FiveCards(dbl, doubleBox, RiskStep(dbl, "Step"), card => Card<CardController>(card, 2)).mainGameContainer = info.mainGame;

            var game = PickBonus<M.BonusGame>(info, out var stages);
            var ropes = Picks(game, stages[0], "Rope", 5);
            // colliders holds the ropes at 0–4, LeftPlace at 5 and RightPlace at 6. The places are
            // not kept in any other field.
            Set(game, "colliders", ropes.Concat(Picks(game, stages[1], "LeftPlace", "RightPlace")).ToArray());
            Parts(game, "ropes", ropes);
            // Every rope also gets an M.RopeAnimation, in addition to whatever Parts put on it for
            // ropes.
            Array.ForEach(ropes, rope => rope.gameObject.AddComponent<M.RopeAnimation>());
            // The Monkeys node under Stage1 is both monkeysRoot and the parent of monkeys0 and
            // monkeys1.
            var monkeys = Node("Monkeys", stages[0]);
            Set(game, "monkeysRoot", monkeys.transform);
            Many(game, monkeys, 2, "monkeys");
            // Makes six monkeyPos entries, against five ropes.
            Many(game, stages[0], 6, "monkeyPos");
            Many(game, stages[0], 5, "ropePrizes");
            // If the element type is Sprite, Many creates sprites named fallingStuffSprites0 and
            // fallingStuffSprites1 instead of child nodes.
            Many(game, stages[0], 2, "fallingStuffSprites");
            Many(game, stages[1], 2, "idols");
            Set(game, "stage2prize", Number(stages[1], "Prize"));
            return AutoFill(root);
        }

        private static GameObject Resident()
        {
            var info = PickSlot("resident", "main:win:freegame", "bonus:opensafe", "bonus:explosion", "bonus:usefireex", "bonus:winprizeup", "bonus:allopen",
                "bonus:stage2:enterpicode", "bonus:stage2:win", "bonus:stage2:lose");
            var root = info.gameObject;
            LineBox<R.ReelsInfoBoxController, R.ManAnimator>(info);
            var dbl = Node("DoubleGame", root);
            var man = Node("Man", dbl).AddComponent<R.DoubleManAnimator>();
            // mans gets two children, mans0 and mans1, under the man itself.
            Many(man, man.gameObject, 2, "mans");
            var doubleBox = Node("InfoBox", dbl).AddComponent<R.DoubleInfoBoxAnimator>();
            // The risk man holds the double info box as its subAnimator. This is set before
            // FiveCards receives the man.
            Set(man, "subAnimator", doubleBox);
            // winPrizes gets one entry, winPrizes0, under the info box.
            Many(doubleBox, doubleBox.gameObject, 1, "winPrizes");
            FiveCards(dbl, man, Step<R.ResidentRiskStepController>(dbl, "riskValues"), card =>
            {
                var face = Card<R.ResidentCardController>(card, 3);
                // CardParts[2] exists because the card was built with three parts. The same
                // renderer is then also held as CardTopRight2Part.
                face.CardTopRight2Part = face.CardParts[2];
                // Makes 13 entries, the same count as the value sprites Card creates.
                Many(face, card, 13, "TopRight2CornerSprites");
                return face;
            }).mainGameContainer = info.mainGame;

            var game = PickBonus<R.BonusGame>(info, out var stages);
            // Makes Safe1..Safe4. In colliders the safes take indices 0–3 and the doors 4 and 5.
            var safes = Picks(game, stages[0], "Safe", 4);
            var doors = Picks(game, stages[1], "LeftDoor", "RightDoor");
            Set(game, "colliders", safes.Concat(doors).ToArray());
            Parts(game, "safes", safes);
            Parts(game, "doors", doors);
            // Makes four arrays of four under Stage1, one entry per safe index.
            Many(game, stages[0], 4, "mans", "safeManPositions", "stuffInSafe", "safePrizes");
            Many(game, stages[1], 2, "door_pers", "hearts", "doorWinTables", "doorWinPrizes");
            // manPositions has three entries under Stage2, while the door arrays have two.
            Many(game, stages[1], 3, "manPositions");
            return AutoFill(root);
        }

        /// <summary>
        /// The slot prefab of a game in the server's table, with its five-card risk game, its
        /// sounds and the bonus counting's.
        /// </summary>
        private static CurrentSlotInfo PickSlot(string id, params string[] sounds)
        {
            // The server table's symbols feed both the slot prefab and WinClips, which supplies
            // its win sounds.
            var symbols = ServerGame(id).Symbols;
            // Append yields a new sequence, so the caller's array is left as it is. "move:num:bns"
            // always comes last in the sound list.
            return SlotPrefab(id, symbols, SlotController.RiskSettings.FiveCards, WinClips(symbols),
                sounds.Append("move:num:bns").ToArray());
        }

        /// <summary>
        /// The bonus screen (BonusGame, shown by MainBonusController) with the game under the
        /// keyword of its super game, and its two stages (Stage1, Stage2).
        /// </summary>
        private static T PickBonus<T>(CurrentSlotInfo info, out GameObject[] stages) where T : BonusGameBase
        {
            // The bonus screen starts inactive; its Game child and the stages live under it.
            var screen = Node("BonusGame", info.gameObject, active: false);
            var game = Node("Game", screen).AddComponent<T>();
            // The game object takes the keyword of the first super game in the server record, so
            // the game needs at least one super game.
            game.name = ServerGame(info.name).Supers[0].Keyword;
            // MainBonusController gets a one-element superGames array holding just this game.
            Set(screen.AddComponent<MainBonusController>(), "superGames", new BonusGameBase[] { game });
            // Stage1 starts active and Stage2 inactive. The same array goes to bonusStages and out
            // to the caller, so stages[0] is Stage1 and stages[1] is Stage2.
            stages = new[] { Node("Stage1", game.gameObject), Node("Stage2", game.gameObject, active: false) };
            Set(game, "bonusStages", stages);
            return game;
        }

        private static Collider[] Picks(BonusGameBase game, GameObject stage, string name, int count)
        {
            // Names are numbered from 1: ("Oven", 5) gives Oven1..Oven5.
            return Picks(game, stage, Enumerable.Range(1, count).Select(n => name + n).ToArray());
        }

        /// <summary>
        /// The picks by name, each calling the game's OnPressed&lt;name&gt;.
        /// </summary>
        private static Collider[] Picks(BonusGameBase game, GameObject stage, params string[] names)
        {
            return names.Select(name =>
            {
                var button = Button(stage, name);
                // The handler is looked up by name, so "Safe3" calls OnPressedSafe3. The game type
                // needs a method with each such name.
                button.onClick.Add(new EventDelegate(game, "OnPressed" + name));
                // Returns the button's BoxCollider as a Collider, in the same order as names.
                return (Collider)button.GetComponent<BoxCollider>();
            }).ToArray();
        }

        /// <summary>
        /// A field of objects, or of animators on them, taken from the picks.
        /// </summary>
        private static void Parts(MonoBehaviour target, string field, Collider[] picks)
        {
            var type = FieldType(target, field);
            // The array's element type comes from the field, so one helper serves GameObject
            // fields and component fields alike.
            var items = Array.CreateInstance(type, picks.Length);
            for (var i = 0; i < picks.Length; i++)
            {
                // A GameObject field gets the pick's own object. Any other element type is added
                // as a new component on the pick's object.
                items.SetValue(type == typeof(GameObject) ? picks[i].gameObject : picks[i].gameObject.AddComponent(type), i);
            }
            Set(target, field, items);
        }

        /// <summary>
        /// Array fields of count parts each, children named after the field and index: objects,
        /// positions, sprites, sprite numbers or components.
        /// </summary>
        private static void Many(MonoBehaviour target, GameObject parent, int count, params string[] fields)
        {
            foreach (var field in fields)
            {
                var type = FieldType(target, field);
                var items = Array.CreateInstance(type, count);
                for (var i = 0; i < count; i++)
                {
                    // Names are 0-based, unlike Picks: field "hearts" with count 2 gives hearts0
                    // and hearts1.
                    var name = field + i;
                    // The element type decides what is built. GameObject makes a new child;
                    // Transform makes a child and takes its transform; Sprite makes a sprite by
                    // name with no child; SpriteNumber makes a Number under the parent; anything
                    // else makes a child carrying a component of that type.
                    items.SetValue(type == typeof(GameObject) ? Node(name, parent) : type == typeof(Transform) ? Node(name, parent).transform
                        : type == typeof(Sprite) ? Sprite.Create(name) : type == typeof(SpriteNumber) ? Number(parent, name) : Node(name, parent).AddComponent(type), i);
                }
                // Each field is set once, after its whole array is filled.
                Set(target, field, items);
            }
        }

        private static Type FieldType(object target, string field)
        {
            // Finds the instance field by name, public or not, on the runtime type, and returns
            // its array element type. A missing field makes GetField return null and the call
            // throw. A non-array field gives a null element type. Private fields declared on a
            // base class are not seen by this lookup.
            return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FieldType.GetElementType();
        }

        /// <summary>
        /// The state panels of an info box, one shown at a time.
        /// </summary>
        private static GameObject[] States(MonoBehaviour box, string field, params string[] names)
        {
            // Panels are created in names order, so index i is names[i]. The array is both stored
            // and returned so callers can pick a panel by index.
            var states = names.Select(name => Node(name, box.gameObject)).ToArray();
            Set(box, field, states);
            return states;
        }

        /// <summary>
        /// The info box that shows the win line's number and amount, and the man beside the reels.
        /// </summary>
        private static void LineBox<TBox, TMan>(CurrentSlotInfo info) where TBox : MonoBehaviour where TMan : Component
        {
            var box = Node("InfoBox", info.mainGame).AddComponent<TBox>();
            // Index 1 is the WinLine panel, and both labels live on it.
            var panel = States(box, "stateObjects", "Idle", "WinLine")[1];
            Set(box, "LineNumberLabel", Label(panel, "LineNumber"));
            Set(box, "LineScoreLabel", Label(panel, "LineScore"));
            // The man is a sibling of InfoBox on the main game.
            Node("Man", info.mainGame).AddComponent<TMan>();
        }

        /// <summary>
        /// The risk step shown by one of its objects a step.
        /// </summary>
        private static T Step<T>(GameObject screen, string field) where T : RiskStepController
        {
            var step = Node("Step", screen).AddComponent<T>();
            // The field gets MAX_DOUBLES_COUNT entries, named after the field from 0 upward, under
            // the step itself.
            Many(step, step.gameObject, RiskStepController.MAX_DOUBLES_COUNT, field);
            return step;
        }

        /// <summary>
        /// The win line panel that shows the line's number, its symbols and its amount.
        /// </summary>
        private static void IconBox(MonoBehaviour box, GameObject panel, Sprite[] icons)
        {
            Set(box, "lineNumber", Number(panel, "LineNumber"));
            Set(box, "winPrize", Number(panel, "LineScore"));
            var root = Node("Icons", panel);
            Set(box, "iconsRoot", root.transform);
            // Makes five renderers, Icon0..Icon4, under Icons at local x 0, 1, 2, 3 and 4, one
            // unit apart.
            Set(box, "icons", Enumerable.Range(0, 5).Select(i =>
            {
                var icon = Child<SpriteRenderer>(root, "Icon" + i);
                icon.transform.localPosition = new Vector3(i, 0, 0);
                return icon;
            }).ToArray());
            // AfterIcons is a sibling of Icons on the same panel.
            Set(box, "afterIconsTr", Node("AfterIcons", panel).transform);
            Set(box, "reelIcons", icons);
        }

        /// <summary>
        /// A card in parts on its background: the face or back, the value and suit sprites.
        /// </summary>
        private static T Card<T>(GameObject card, int parts) where T : CardController
        {
            var face = card.AddComponent<T>();
            // The background renderer sits on the card object itself, and the parts are its
            // children.
            face.Background = card.AddComponent<SpriteRenderer>();
            // With parts = 3 this gives Part0, Part1 and Part2.
            face.CardParts = Enumerable.Range(0, parts).Select(i => Child<SpriteRenderer>(card, "Part" + i)).ToArray();
            face.Face = Sprite.Create("card_face");
            face.Back = Sprite.Create("card_back");
            // Enumerable.Range(2, 13) yields 2 through 14, each cast to CardValue and named by
            // ToString. So Values[0] is the sprite for value 2 and Values[12] the one for 14.
            face.Values = Enumerable.Range(2, 13).Select(value => Sprite.Create(((CardValue)value).ToString())).ToArray();
            // Makes one sprite per entry of Suits, in the same order.
            face.Suits = Suits.Select(Sprite.Create).ToArray();
            return face;
        }
    }
}
