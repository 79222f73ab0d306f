// Stand-in for the game's server: the table of slot machines, their pay lines and pay tables.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    /// <summary>
    /// One slot machine. Symbols are 1..Symbols; Pays[symbol][n] pays n in a row (times the line bet,
    /// or the total bet for the scatter), by default scaled so that lines return about LineReturn;
    /// Weights[symbol] is the draw weight (a third for a special symbol, shared by its group); Supers
    /// are the bonus symbols (3+ anywhere) with the keyword of the super game they start, with Lives
    /// lives (0: one per bonus symbol beyond two) and BonusPicks picks (with PickPerSymbol at most one
    /// per bonus symbol); ScatterFrom+ Scatter pay by default; 3+ Scatter start FreeSpins free spins
    /// (the super game "freeSpins"); State 1 is new, 2 coming soon; ExtraLives add to a bonus's lives.
    /// ScatterGroup are the symbols that count as the scatter, Triggers those whose count in
    /// TriggerCount starts the free spins (by default the scatters, 3 or more); FreeWilds substitute
    /// in free spins; Combo pays Coef times the total bet with the scatter when A and B are both on
    /// the reels; Boats: in free spins the first Boat symbol launches a boat that moves a reel right
    /// each free spin, sinks on a Sinker and takes a prize for each Chest on or around it. Middle
    /// lines also win on the three middle reels (length 0); Multipliers, drawn evenly, fill the last
    /// reel, whose value on a line multiplies its win on the first four reels (from the left).
    /// </summary>
    public sealed class GameDef
    {
        public const double LineReturn = 0.8;

        public string Id { get; set; }
        public string Title { get; set; }
        public int MinLevel { get; set; } = 1;
        public int Symbols { get; set; } = 10;
        public int Scatter { get; set; }
        public int FreeSpins { get; set; }
        public int Wild { get; set; }
        public bool Expanding { get; set; }
        public bool Door { get; set; }
        public bool Middle { get; set; }
        public int[] Multipliers { get; set; }
        public int BonusPicks { get; set; } = 5;
        public int Lives { get; set; }
        public bool PickPerSymbol { get; set; }
        public int ScatterFrom { get; set; } = 3;
        public int ExtraLives { get; set; }
        public int ExpMultiplier { get; set; } = 1;
        public int State { get; set; }
        public int Version { get; set; } = 1;
        public (int Symbol, string Keyword)[] Supers { get; set; } = new (int, string)[0];
        public double[][] Pays { get; set; }
        public double[] Weights { get; set; }
        public int[] ScatterGroup { get; set; }
        public int[] Triggers { get; set; }
        public (int Min, int Max) TriggerCount { get; set; } = (3, 15);
        public int[] FreeWilds { get; set; } = new int[0];
        public (int A, int B, int Coef) Combo { get; set; }
        public (int Boat, int Chest, int Sinker) Boats { get; set; }

        public bool IsSpecial(int symbol) => ScatterGroup.Contains(symbol) || Triggers.Contains(symbol) || Supers.Any(s => s.Symbol == symbol);

        internal GameDef Complete()
        {
            ScatterGroup ??= new[] { Scatter };
            Triggers ??= ScatterGroup;
            int top = Math.Max(Symbols, Math.Max(Scatter, Wild));
            int Share(int s) => ScatterGroup.Contains(s) ? ScatterGroup.Length : Triggers.Contains(s) ? Triggers.Length : 1;
            Weights ??= Enumerable.Range(0, top + 1).Select(s => s == 0 || s > Symbols ? 0 : IsSpecial(s) ? 1 / 3.0 / Share(s) : 1).ToArray();
            double sum = Weights.Sum(), unit = 0;
            for (int s = 1; s <= Symbols; s++)
            {
                double q = Weights[s] / sum;
                if (s != Scatter) unit += 2 * Rise(s) * q * q * q * ((1 - q) * (1 + 4 * q) + 20 * q * q);
            }
            double k = LineReturn / unit;
            Pays ??= Enumerable.Range(0, top + 1).Select(s => s == 0 ? new double[6] : s == Scatter ? new double[] { 0, 0, ScatterFrom < 3 ? 1 : 0, 2, 10, 50 }
                : new[] { 0, 0, 0, Math.Max(1, Math.Round(Rise(s) * k)), Math.Round(4 * Rise(s) * k), Math.Round(20 * Rise(s) * k) }).ToArray();
            return this;
        }

        double Rise(int symbol) => 0.5 + (double)Math.Min(symbol, Symbols) / Symbols;

        /// <summary>A pay table from a game's own: rows "five four three [two]" a symbol from 1, split by '|'.</summary>
        internal static double[][] Paytable(string rows) => new[] { new double[6] }.Concat(rows.Split('|').Select(row =>
        {
            var pays = row.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(double.Parse).ToArray();
            return Enumerable.Range(0, 6).Select(n => n >= 6 - pays.Length ? pays[5 - n] : 0).ToArray();
        })).ToArray();
    }

    /// <summary>The game table and the line table (line n = the row, 0 top to 2 bottom, on each reel).</summary>
    public sealed partial class Server
    {
        public static readonly int[][] Lines =
        {
            new[] { 1, 1, 1, 1, 1 }, new[] { 0, 0, 0, 0, 0 }, new[] { 2, 2, 2, 2, 2 }, new[] { 0, 1, 2, 1, 0 },
            new[] { 2, 1, 0, 1, 2 }, new[] { 0, 0, 1, 2, 2 }, new[] { 2, 2, 1, 0, 0 }, new[] { 1, 0, 0, 0, 1 },
            new[] { 1, 2, 2, 2, 1 }, new[] { 0, 1, 1, 1, 0 }, new[] { 2, 1, 1, 1, 2 }, new[] { 1, 0, 1, 0, 1 },
            new[] { 1, 2, 1, 2, 1 }, new[] { 0, 1, 0, 1, 0 }, new[] { 2, 1, 2, 1, 2 }, new[] { 1, 1, 0, 1, 1 },
            new[] { 1, 1, 2, 1, 1 }, new[] { 0, 0, 2, 0, 0 }, new[] { 2, 2, 0, 2, 2 }, new[] { 0, 2, 0, 2, 0 },
            new[] { 2, 0, 2, 0, 2 }
        };

        public static readonly IReadOnlyList<GameDef> Games = new[]
        {
            new GameDef { Id = "gnome", Title = "Gnome", MinLevel = 1, Supers = new[] { (9, "safe") }, Door = true },
            new GameDef { Id = "bookofra", Title = "Book of Ra", MinLevel = 1, Scatter = 10, FreeSpins = 10, Expanding = true, State = 1,
                Pays = GameDef.Paytable("100 25 5|100 25 5|100 25 5|150 40 5|150 40 5|750 100 30 5|750 100 30 5|2000 400 40 5|5000 1000 100 10|200 20 2") },
            new GameDef { Id = "justjewels", Title = "Just Jewels", MinLevel = 1, Symbols = 8, Scatter = 8, Middle = true },
            new GameDef { Id = "angel", Title = "Angel", MinLevel = 1, Scatter = 10, FreeSpins = 10, Wild = 11 },
            new GameDef { Id = "sizzlinghotdeluxe", Title = "Sizzling Hot Deluxe", MinLevel = 2, Symbols = 8, Scatter = 8 },
            new GameDef { Id = "columbus", Title = "Columbus", MinLevel = 3, Symbols = 12, Scatter = 10, ScatterGroup = new[] { 10, 11, 12 }, FreeSpins = 10, FreeWilds = new[] { 10, 11, 12 },
                Pays = GameDef.Paytable("100 20 5|100 25 5|150 40 10|150 40 10|150 40 10|250 75 15 5|500 100 25 5|1000 200 50 5|5000 1000 100 10|50 10 2||") },
            new GameDef { Id = "fruit", Title = "Fruit Cocktail", MinLevel = 1, Scatter = 10, FreeSpins = 2, Supers = new[] { (9, "preDesignedBonus") } },
            new GameDef { Id = "luckylady", Title = "Lucky Lady", MinLevel = 4, Symbols = 13, Scatter = 13, FreeSpins = 15,
                Pays = GameDef.Paytable("100 25 5 2|100 25 5|100 25 5|100 25 5|125 50 10|125 50 10|250 75 15|250 75 15|400 100 20|750 125 25 2|750 125 25 2|9000 2500 250 10|500 20 5 2") },
            new GameDef { Id = "bananas", Title = "Bananas", MinLevel = 5, Symbols = 13, Scatter = 13, FreeSpins = 45 },
            new GameDef { Id = "sharky", Title = "Sharky", MinLevel = 6, Symbols = 13, Scatter = 12, FreeSpins = 10, Triggers = new[] { 10, 11 }, TriggerCount = (2, 2),
                Combo = (10, 11, 5), Boats = (10, 7, 13), Pays = GameDef.Paytable("200 50 10|200 50 10|100 25 5|100 25 5|100 25 5|100 25 5 2|500 100 15|500 100 15|5000 500 100 5|1000 200 25|1000 200 25|500 20 5 2|") },
            new GameDef { Id = "oliversbar", Title = "Oliver's Bar", MinLevel = 7, Symbols = 15, Scatter = 15, FreeSpins = 20 },
            new GameDef { Id = "secretelixir", Title = "Secret Elixir", MinLevel = 8, Symbols = 12, Scatter = 12, FreeSpins = 12,
                Multipliers = new[] { 1, 1, 1, 1, 1, 1, 1, 2, 3, 5, 10, 20 } },
            new GameDef { Id = "dolphins", Title = "Dolphins", MinLevel = 9, Symbols = 13, Scatter = 13, FreeSpins = 15 },
            new GameDef { Id = "bigrobbery", Title = "Big Robbery", MinLevel = 10, Symbols = 13, Scatter = 13, ScatterFrom = 2, Supers = new[] { (9, "safe") }, Door = true, Lives = 2 },
            new GameDef { Id = "island", Title = "Island", MinLevel = 11, Supers = new[] { (9, "door") } },
            new GameDef { Id = "alcatraz", Title = "Alcatraz", MinLevel = 12, Supers = new[] { (9, "safe") }, BonusPicks = 6, Lives = 2 },
            new GameDef { Id = "pirate", Title = "Pirate", MinLevel = 13, Supers = new[] { (9, "superBarrels"), (10, "superChests") }, Lives = 1, PickPerSymbol = true },
            new GameDef { Id = "sweetlife", Title = "Sweet Life", MinLevel = 14, Supers = new[] { (9, "safe") }, Door = true },
            new GameDef { Id = "monkey", Title = "Monkey", MinLevel = 15, Supers = new[] { (9, "safe") }, Door = true, ExtraLives = 1 },
            new GameDef { Id = "fairyland2", Title = "Fairy Land 2", MinLevel = 16, Supers = new[] { (9, "safe") }, Door = true },
            new GameDef { Id = "garage", Title = "Garage", MinLevel = 17, Supers = new[] { (9, "selectKey"), (10, "selectBox") }, BonusPicks = 6 },
            new GameDef { Id = "haunter", Title = "Haunter", MinLevel = 18, Supers = new[] { (9, "freeGame") }, Door = true },
            new GameDef { Id = "keks", Title = "Keks", MinLevel = 19, Supers = new[] { (9, "freeGame") }, Door = true },
            new GameDef { Id = "monkey2", Title = "Monkey 2", MinLevel = 20, Supers = new[] { (9, "freeGame") }, Door = true },
            new GameDef { Id = "resident", Title = "Resident", MinLevel = 20, Supers = new[] { (9, "freeGame") }, Door = true, BonusPicks = 4 }
        }.Select(g => g.Complete()).ToList();

        static readonly Dictionary<string, GameDef> GamesById = Games.ToDictionary(g => g.Id);
    }
}
