// Stand-in for the game's server: spins, free spins, the fruit free game, the double and bonus picks.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>A user's state in one game: last bet, free spins left, the win at risk, the dealer card, a pending bonus.</summary>
    public sealed class Play
    {
        public int Lines { get; set; } = 1;
        public int BetLine { get; set; } = 1;
        public int FreeSpins { get; set; }
        public int WildBonus { get; set; }
        public double Risk { get; set; }
        public int Dealer { get; set; }
        public Bonus Bonus { get; set; }
        public List<int> Boats { get; set; } = new List<int>();
        public long TotalBet => (long)Lines * BetLine;
    }

    /// <summary>A super game in progress; DoorStage is the second (door) part.</summary>
    public sealed class Bonus
    {
        public string Keyword { get; set; }
        public int Symbol { get; set; }
        public int Lives { get; set; }
        public int Picks { get; set; }
        public bool DoorStage { get; set; }
    }

    /// <summary>
    /// Cells are column-major (cell = reel * 3 + row). A line wins with 3+ equal symbols from the left
    /// (length +n), else from the right (length -n), else, where the game has it, on the three middle
    /// reels (length 0). Each win goes to the balance at once and stays at risk for the double until
    /// the next spin.
    /// </summary>
    public sealed partial class Server
    {
        public const int FruitRing = 28;
        static readonly int[] LosingPositions = { 0, 7, 13, 20 };
        static readonly int[] SafeCoefs = { 1, 1, 2, 2, 3, 5, 10 };
        static readonly int[] DoorCoefs = { 2, 3, 4, 5 };
        static readonly HashSet<string> DoorKeywords = new HashSet<string> { "door", "selectKey" };
        static readonly (int Up, int Right)[] Around = { (0, 0), (-1, -1), (-1, 0), (-1, 1), (0, -1), (0, 1), (1, -1), (1, 0), (1, 1) };

        void MapGames()
        {
            Map("GET", "/mobile/game/state/", AnyAuth, c =>
            {
                var bets = BetsFor(c.User.Level);
                return new { bets, defaultBet = bets[0], expMultiplier = Game(c.Arg).ExpMultiplier };
            });
            Map("POST", "/mobile/game/", AnyAuth, GameAction);
        }

        static GameDef Game(string id) => GamesById.TryGetValue(id, out var g) ? g : throw NotFound("No game " + id);

        object GameAction(Call c)
        {
            int i = c.Arg.IndexOf('/');
            if (i < 0) throw NotFound("No such path: " + c.Path);
            var action = c.Arg.Substring(0, i);
            var game = Game(c.Arg.Substring(i + 1));
            if (!c.User.Plays.TryGetValue(game.Id, out var play)) c.User.Plays[game.Id] = play = new Play();
            switch (action)
            {
                case "spin": return Spin(c, game, play);
                case "freeSpin": return FreeSpin(c, game, play);
                case "freeGame": return FruitStep(c, game, play);
                case "double": return Double(c, play);
                default: return Pick(c, game, play, action);
            }
        }

        object Spin(Call c, GameDef g, Play p)
        {
            int lines = c.Int("linesCount"), bet = c.Int("betLine");
            if (lines < 1 || lines > Lines.Length || bet < 1) throw Bad("linesCount or betLine out of range");
            var u = c.User;
            if (u.Balance < (long)lines * bet) throw new ApiException(400, "NOT_ENOUGH_MONEY", "The balance is lower than the bet");
            p.Lines = lines;
            p.BetLine = bet;
            p.Bonus = null;
            u.Balance -= p.TotalBet;
            var o = Outcome(g, p, u, false);
            u.Exp += p.TotalBet * g.ExpMultiplier;
            LevelUp(u, o);
            o["user"] = UserBlock(u);
            return o;
        }

        object FreeSpin(Call c, GameDef g, Play p)
        {
            if (p.FreeSpins <= 0) throw new ApiException(400, "NO_FREE_SPINS", "There are no free spins left");
            p.FreeSpins--;
            var o = Outcome(g, p, c.User, true);
            o["user"] = UserBlock(c.User);
            return o;
        }

        JObject Outcome(GameDef g, Play p, User u, bool free)
        {
            bool preset = presets.Count > 0;
            var symbols = preset ? presets.Dequeue() : new int[15];
            for (int i = 0; i < 15 && !preset; i++)
            {
                bool multiplier = i >= 12 && g.Multipliers != null;
                do symbols[i] = multiplier ? g.Multipliers[random.Next(g.Multipliers.Length)] : Draw(g.Weights);
                while (!multiplier && i % 3 > 0 && g.IsSpecial(symbols[i]) && Enumerable.Range(i - i % 3, i % 3).Any(j => symbols[j] == symbols[i]));
            }
            var cells = (int[])symbols.Clone();
            var wilds = new List<int>();
            for (int n = free && g.Wild > 0 ? random.Next(3) : 0; n > 0; n--)
            {
                int cell = random.Next(15);
                if (!wilds.Contains(cell + 1)) wilds.Add(cell + 1);
                cells[cell] = g.Wild;
            }
            var winLines = new List<int>();
            var lengths = new List<int>();
            var scores = new List<double>();
            for (int line = 1; line <= p.Lines; line++)
            {
                var (symbol, length) = LineWin(g, cells, Lines[line - 1], free);
                if (symbol == 0) continue;
                winLines.Add(line);
                lengths.Add(length);
                scores.Add(g.Pays[symbol][length == 0 ? 3 : Math.Abs(length)] * p.BetLine * (g.Multipliers != null ? cells[12 + Lines[line - 1][4]] : 1));
            }
            int scatters = symbols.Count(g.ScatterGroup.Contains), triggers = symbols.Count(g.Triggers.Contains);
            double scatterScore = g.Scatter > 0 ? g.Pays[g.Scatter][Math.Min(scatters, 5)] * p.TotalBet : 0;
            if (g.Combo.Coef > 0 && symbols.Contains(g.Combo.A) && symbols.Contains(g.Combo.B)) scatterScore += g.Combo.Coef * p.TotalBet;
            bool trigger = triggers >= g.TriggerCount.Min && triggers <= g.TriggerCount.Max && g.FreeSpins > 0;
            if (trigger && !free && g.Expanding)
            {
                do p.WildBonus = 1 + random.Next(g.Symbols);
                while (g.IsSpecial(p.WildBonus));
            }
            if (trigger) p.FreeSpins += g.FreeSpins;
            var supers = new JArray();
            if (trigger) supers.Add(new JObject { ["keyword"] = "freeSpins", ["symbol"] = g.Scatter });
            var designed = new JArray();
            double designedScore = 0;
            foreach (var (symbol, keyword) in g.Supers)
            {
                int count = symbols.Count(s => s == symbol);
                if (count < 3) continue;
                if (keyword == "preDesignedBonus")
                {
                    designedScore = Designed(g, count - 2, p.TotalBet, designed);
                    break;
                }
                supers.Add(new JObject { ["keyword"] = keyword, ["symbol"] = symbol });
                p.Bonus = new Bonus { Keyword = keyword, Symbol = symbol, Lives = (g.Lives > 0 ? g.Lives : count - 2) + g.ExtraLives,
                    Picks = g.PickPerSymbol ? Math.Min(g.BonusPicks, count) : g.BonusPicks, DoorStage = DoorKeywords.Contains(keyword) };
                break;
            }
            var freeLines = new List<int>();
            var fgScores = new List<long>();
            if (free && g.Expanding && p.WildBonus > 0)
            {
                int reels = Enumerable.Range(0, 5).Count(r => Enumerable.Range(0, 3).Any(row => cells[r * 3 + row] == p.WildBonus));
                for (int line = 1; g.Pays[p.WildBonus][reels] > 0 && line <= p.Lines; line++) freeLines.Add(line);
                if (freeLines.Count > 0) fgScores.Add((long)g.Pays[p.WildBonus][reels] * p.BetLine * freeLines.Count);
            }
            if (g.Boats.Boat > 0 && (free || trigger)) Sail(g, p, symbols, free, fgScores);
            double win = scores.Sum() + scatterScore + designedScore + fgScores.Sum();
            u.Balance += (long)win;
            p.Risk = free ? p.Risk + win : win;
            p.Dealer = random.Next(52);
            var o = new JObject
            {
                ["symbols"] = new JArray(symbols),
                ["winLines"] = new JArray(winLines),
                ["winLinesLength"] = new JArray(lengths),
                ["scores"] = new JArray(scores),
                ["scatterScore"] = scatterScore,
                ["wildBonus"] = g.Expanding && (free || trigger) ? p.WildBonus : 0,
                ["cardForDouble"] = p.Dealer,
                ["lastFreeSpin"] = free && p.FreeSpins == 0 ? 1 : 0,
                ["superGames"] = supers,
                ["preDesignedBonusData"] = designed
            };
            if (free)
            {
                o["spinData"] = new JObject();
                o["fgScores"] = new JArray(fgScores);
                o["freeLines"] = new JArray(freeLines);
                o["wildPositions"] = new JArray(wilds);
            }
            return o;
        }

        /// <summary>
        /// The boats of a free-spin series: a new series starts with none; each free spin moves them a
        /// reel right (off the reels after the last), launches one at the first Boat symbol, sinks
        /// those on a Sinker and pays a prize for each Chest on a boat's cell or around it, boat by
        /// boat; the last free spin ends them.
        /// </summary>
        void Sail(GameDef g, Play p, int[] symbols, bool free, List<long> prizes)
        {
            p.Boats = free ? p.Boats.Select(b => b + 3).Where(b => b < 15).ToList() : new List<int>();
            int boat = Array.IndexOf(symbols, g.Boats.Boat);
            if (boat >= 0) p.Boats.Add(boat);
            if (!free) return;
            for (int i = 0; i < 15; i++)
                if (symbols[i] == g.Boats.Sinker) p.Boats.Remove(i);
            foreach (int b in p.Boats)
                foreach (var (up, right) in Around)
                {
                    int t = b - up + right * 3;
                    if (t >= 0 && t < 15 && !(up == 1 && t % 3 == 2) && !(up == -1 && t % 3 == 0) && symbols[t] == g.Boats.Chest)
                        prizes.Add(SafeCoefs[random.Next(SafeCoefs.Length)] * p.TotalBet);
                }
            if (p.FreeSpins == 0) p.Boats.Clear();
        }

        int Draw(double[] weights)
        {
            double r = random.NextDouble() * weights.Sum();
            int s = 0;
            while (s < weights.Length - 1 && (r -= weights[s]) >= 0) s++;
            while (weights[s] == 0) s--;
            return s;
        }

        /// <summary>A run from the left, else from the right (not with multipliers), wins where the pay
        /// table pays its length; else, with Middle, the three middle reels (length 0).</summary>
        static (int Symbol, int Length) LineWin(GameDef g, int[] cells, int[] rows, bool free)
        {
            var line = Enumerable.Range(0, g.Multipliers != null ? 4 : 5).Select(r => cells[r * 3 + rows[r]]).ToArray();
            int left = Run(g, line, 0, 1, free, out int ls);
            if (g.Pays[ls][left] > 0) return (ls, left);
            if (g.Multipliers != null) return (0, 0);
            int right = Run(g, line, 4, -1, free, out int rs);
            if (g.Pays[rs][right] > 0) return (rs, -right);
            return g.Middle && Run(g, line.Skip(1).Take(3).ToArray(), 0, 1, free, out int ms) == 3 ? (ms, 0) : (0, 0);
        }

        static int Run(GameDef g, int[] line, int start, int step, bool free, out int symbol)
        {
            symbol = 0;
            int n = 0;
            for (int i = start; i >= 0 && i < line.Length; i += step, n++)
            {
                int s = line[i];
                if (s == g.Wild || free && g.FreeWilds.Contains(s)) continue;
                if (g.ScatterGroup.Contains(s)) break;
                if (symbol == 0) symbol = s;
                else if (s != symbol) break;
            }
            if (symbol == 0) symbol = g.Wild;
            return symbol == 0 ? 0 : n;
        }

        double Designed(GameDef g, int lives, long totalBet, JArray steps)
        {
            double sum = 0;
            for (int n = 0; lives > 0; n++)
            {
                var (position, mid, score) = FruitDraw(g, totalBet, n >= 40);
                if (LosingPositions.Contains(position)) lives--;
                sum += score;
                steps.Add(new JObject { ["midSymbols"] = new JArray(mid), ["newPosition"] = position, ["score"] = new JArray(score) });
            }
            return sum;
        }

        (int Position, int[] Mid, double Score) FruitDraw(GameDef g, long totalBet, bool forceLoss)
        {
            int position = forceLoss ? LosingPositions[0] : random.Next(FruitRing);
            var mid = new[] { 1 + random.Next(g.Symbols), 1 + random.Next(g.Symbols), 1 + random.Next(g.Symbols) };
            if (LosingPositions.Contains(position)) return (position, mid, 0);
            int same = mid.GroupBy(s => s).Max(x => x.Count());
            return (position, mid, (same == 3 ? 5 : same == 2 ? 1 : 0) * totalBet);
        }

        object FruitStep(Call c, GameDef g, Play p)
        {
            if (p.FreeSpins <= 0) throw new ApiException(400, "NO_FREE_SPINS", "There is no free game left");
            var u = c.User;
            var (position, mid, score) = FruitDraw(g, p.TotalBet, false);
            if (LosingPositions.Contains(position)) p.FreeSpins--;
            u.Balance += (long)score;
            p.Risk += score;
            return new JObject
            {
                ["balance"] = u.Balance, ["midSymbols"] = new JArray(mid), ["shift"] = position, ["scores"] = score,
                ["life"] = p.FreeSpins, ["user"] = UserBlock(u)
            };
        }

        object Double(Call c, Play p)
        {
            var u = c.User;
            if (p.Risk <= 0) throw new ApiException(400, "NOTHING_TO_DOUBLE", "There is no win to double");
            var deck = Enumerable.Range(0, 52).Where(x => x != p.Dealer).ToList();
            int Take()
            {
                int i = random.Next(deck.Count), card = deck[i];
                deck.RemoveAt(i);
                return card;
            }
            var cards = new List<int>();
            bool win, twice;
            if (c["card"] != null)
            {
                if (!int.TryParse(c["card"], out int k) || k < 1 || k > 4) throw Bad("card must be 1..4");
                for (int i = 0; i < 4; i++) cards.Add(Take());
                int mine = cards[k - 1] % 13, dealer = p.Dealer % 13;
                win = mine >= dealer;
                twice = mine > dealer;
            }
            else
            {
                win = twice = random.Next(2) == 0;
            }
            if (twice)
            {
                u.Balance += (long)p.Risk;
                p.Risk *= 2;
            }
            else if (!win)
            {
                u.Balance -= (long)p.Risk;
                p.Risk = 0;
            }
            p.Dealer = Take();
            return new { win, balance = u.Balance, cards, nextDealerCard = p.Dealer };
        }

        /// <summary>
        /// A bonus pick (a queued one if any): its coefficient times the total bet, the lives left, and
        /// the item found (1 to 3; 0 for none on a loss). A loss costs a life; the last pick of a stage
        /// ends the game unless it opens the door stage.
        /// </summary>
        object Pick(Call c, GameDef g, Play p, string action)
        {
            var b = p.Bonus ?? throw new ApiException(400, "NO_BONUS_GAME", "There is no bonus game to play");
            var u = c.User;
            bool key = c["key"] == "1", door = DoorKeywords.Contains(action.Length == 0 ? b.Keyword : action);
            int startDoor = 0, coef = 0;
            int? preset = picks.Count > 0 ? picks.Dequeue() : (int?)null;
            void OpenDoor()
            {
                b.DoorStage = true;
                b.Lives = 1;
                b.Picks = g.BonusPicks;
            }
            if (door && !b.DoorStage) OpenDoor();
            bool last = --b.Picks <= 0;
            bool win = key || (preset.HasValue ? preset != 0 : door ? !last && random.Next(2) == 0 : last ? g.Door : random.Next(10) >= 3);
            var coefs = door ? DoorCoefs : SafeCoefs;
            if (win) coef = preset > 0 ? preset.Value : coefs[random.Next(coefs.Length)];
            else b.Lives--;
            if (!door && win && g.Door && (last || !preset.HasValue && random.Next(4) == 0))
            {
                startDoor = 1;
                OpenDoor();
            }
            else if (last)
            {
                b.Lives = 0;
            }
            if (b.Lives <= 0) p.Bonus = null;
            double score = (double)coef * p.TotalBet;
            int item = 1 + random.Next(3), dice = 1 + random.Next(6), symbol = 1 + random.Next(4);
            u.Balance += (long)score;
            p.Risk += score;
            return new JObject
            {
                ["startDoor"] = startDoor, ["startDoor2"] = 0, ["coef"] = coef, ["scores"] = score, ["life"] = Math.Max(b.Lives, 0),
                ["item"] = win ? item : 0, ["dice"] = dice, ["symbol"] = win ? symbol : 0, ["user"] = UserBlock(u)
            };
        }
    }
}
