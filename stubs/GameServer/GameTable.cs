// Stand-in for the game's server: the table of slot machines, their pay lines and pay tables.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    /// <summary>
    /// One slot machine. Symbols are 1..Symbols; Pays[symbol][n] pays n in a row (times the line bet,
    /// or the total bet for the scatter), by default scaled so that lines return about LineReturn;
    /// Weights[symbol] is the draw weight; Supers are the bonus symbols (3+ anywhere) with the
    /// keyword of the super game they start, which has a life for each of them past two and
    /// ExtraLives more; 3+ Scatter start FreeSpins free spins (the super game "freeSpins"); State 1
    /// is new, 2 coming soon.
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
        public int BonusPicks { get; set; } = 5;
        public int ExtraLives { get; set; }
        public int MaxLines { get; set; } = 21;
        public int ExpMultiplier { get; set; } = 1;
        public int State { get; set; }
        public int Version { get; set; } = 1;
        public (int Symbol, string Keyword)[] Supers { get; set; } = new (int, string)[0];
        public double[][] Pays { get; set; }
        public double[] Weights { get; set; }

        public bool IsSpecial(int symbol) => symbol == Scatter || Supers.Any(s => s.Symbol == symbol);

        internal GameDef Complete()
        {
            int top = Math.Max(Symbols, Math.Max(Scatter, Wild));
            Weights ??= Enumerable.Range(0, top + 1).Select(s => s == 0 || s > Symbols ? 0 : IsSpecial(s) ? 1 / 3.0 : 1).ToArray();
            double sum = Weights.Sum(), unit = 0;
            for (int s = 1; s <= Symbols; s++)
            {
                double q = Weights[s] / sum;
                if (s != Scatter) unit += 2 * Rise(s) * q * q * q * ((1 - q) * (1 + 4 * q) + 20 * q * q);
            }
            double k = LineReturn / unit;
            Pays ??= Enumerable.Range(0, top + 1).Select(s => s == 0 ? new double[6] : s == Scatter ? new double[] { 0, 0, 0, 2, 10, 50 }
                : new[] { 0, 0, 0, Math.Max(1, Math.Round(Rise(s) * k)), Math.Round(4 * Rise(s) * k), Math.Round(20 * Rise(s) * k) }).ToArray();
            return this;
        }

        double Rise(int symbol) => 0.5 + (double)Math.Min(symbol, Symbols) / Symbols;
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
            new GameDef { Id = "bookofra", Title = "Book of Ra", MinLevel = 1, Scatter = 10, FreeSpins = 10, Expanding = true, State = 1 },
            new GameDef { Id = "justjewels", Title = "Just Jewels", MinLevel = 1, Symbols = 8, Scatter = 8 },
            new GameDef { Id = "angel", Title = "Angel", MinLevel = 1, Scatter = 10, FreeSpins = 10, Wild = 11, Supers = new[] { (9, "safe") }, Door = true },
            new GameDef { Id = "sizzlinghotdeluxe", Title = "Sizzling Hot Deluxe", MinLevel = 2, Symbols = 8, Scatter = 8 },
            new GameDef { Id = "columbus", Title = "Columbus", MinLevel = 3, Symbols = 12, Scatter = 10, FreeSpins = 10 },
            new GameDef { Id = "fruit", Title = "Fruit Cocktail", MinLevel = 1, Scatter = 10, FreeSpins = 2, Supers = new[] { (9, "preDesignedBonus") }, State = 2 },
            new GameDef { Id = "luckylady", Title = "Lucky Lady", MinLevel = 4, Symbols = 13, Scatter = 13, FreeSpins = 15 },
            new GameDef { Id = "bananas", Title = "Bananas", MinLevel = 5, Symbols = 13, Scatter = 13, FreeSpins = 45 },
            new GameDef { Id = "sharky", Title = "Sharky", MinLevel = 6, Symbols = 13, Scatter = 12, FreeSpins = 10 },
            new GameDef { Id = "oliversbar", Title = "Oliver's Bar", MinLevel = 7, Symbols = 15, Scatter = 15, FreeSpins = 20 },
            new GameDef { Id = "secretelixir", Title = "Secret Elixir", MinLevel = 8, Symbols = 12, Scatter = 12, FreeSpins = 12 },
            new GameDef { Id = "dolphins", Title = "Dolphins", MinLevel = 9, Symbols = 13, Scatter = 13, FreeSpins = 15 },
            new GameDef { Id = "bigrobbery", Title = "Big Robbery", MinLevel = 10, Symbols = 13, Supers = new[] { (9, "safe") }, Door = true },
            new GameDef { Id = "island", Title = "Island", MinLevel = 11, Supers = new[] { (9, "door") } },
            new GameDef { Id = "alcatraz", Title = "Alcatraz", MinLevel = 12, Supers = new[] { (9, "safe") }, Door = true },
            new GameDef { Id = "pirate", Title = "Pirate", MinLevel = 13, Supers = new[] { (9, "superBarrels"), (10, "superChests") } },
            new GameDef { Id = "sweetlife", Title = "Sweet Life", MinLevel = 14, Supers = new[] { (9, "safe") }, Door = true },
            new GameDef { Id = "monkey", Title = "Monkey", MinLevel = 15, Supers = new[] { (9, "safe") }, Door = true, ExtraLives = 1 },
            new GameDef { Id = "fairyland2", Title = "Fairy Land 2", MinLevel = 16, Supers = new[] { (9, "safe") }, Door = true },
            new GameDef { Id = "garage", Title = "Garage", MinLevel = 17, Supers = new[] { (9, "selectKey"), (10, "selectBox") }, BonusPicks = 6 },
            new GameDef { Id = "haunter", Title = "Haunter", MinLevel = 18, Supers = new[] { (9, "freeGame") }, Door = true },
            new GameDef { Id = "keks", Title = "Keks", MinLevel = 19, Supers = new[] { (9, "freeGame") }, Door = true },
            new GameDef { Id = "monkey2", Title = "Monkey 2", MinLevel = 20, Supers = new[] { (9, "freeGame") }, Door = true },
            new GameDef { Id = "resident", Title = "Resident", MinLevel = 20, Supers = new[] { (9, "freeGame") }, Door = true }
        }.Select(g => g.Complete()).ToList();

        static readonly Dictionary<string, GameDef> GamesById = Games.ToDictionary(g => g.Id);
    }
}
