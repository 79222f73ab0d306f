// Stand-in for the game's server: catalogues with versions, statuses, slot list and bundles, purchases.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Shop, bonus and status catalogues. A request whose version equals the current one gets empty
    /// items, so the client keeps its cache. Purchases check the store stand-in's signature.
    /// </summary>
    public sealed partial class Server
    {
        public const long MergeReward = 20000;
        public static readonly string[] StatusNames = { "Bronze", "Silver", "Gold", "Ruby", "Emerald", "Diamond" };
        public static readonly long[] StatusThresholds = { 0, 1000, 25000, 100000, 500000, 1500000 };

        public static readonly Dictionary<string, long> BonusValues = new Dictionary<string, long>
        {
            ["like_gplus"] = 5000, ["like_mm"] = 5000, ["like_ok"] = 10000, ["like_vk"] = 10000,
            ["invite_sms"] = 1000, ["start"] = 50000, ["invite_wapp"] = 1000, ["invite_ok"] = 2000,
            ["invite_mm"] = 2000, ["invite_email"] = 1000, ["invite_vk"] = 2000, ["gift_to_friend"] = 1000
        };

        static readonly double[] Prices = { 0.99, 2.99, 4.99, 9.99, 19.99, 49.99 };
        static readonly long[] Coins = { 10000, 35000, 60000, 130000, 280000, 750000 };

        static readonly List<JObject> Products = Enumerable.Range(0, 36).Select(i => Product(
            StatusNames[i / 6], "coins_" + StatusNames[i / 6].ToLowerInvariant() + "_" + (i % 6 + 1), Prices[i % 6], Coins[i % 6],
            10 * (i / 6 + 1), i % 6 == 5, i % 6 == 3, i % 6 == 1)).ToList();

        static readonly List<JObject> BonusProducts = Enumerable.Range(0, 6).Select(i => Product(
            StatusNames[i], "bonus_" + StatusNames[i].ToLowerInvariant(), 4.99, 50000L * (i + 2), 50, i == 5, i == 2, i == 0)).ToList();

        static readonly List<JObject> Specials = new[] { (1.99, 3.99, 60000L), (4.99, 9.99, 180000L), (9.99, 19.99, 400000L) }
            .Select((s, i) => new JObject { ["productId"] = "special_" + (i + 1), ["price"] = s.Item1, ["oldPrice"] = s.Item2, ["points"] = s.Item3 }).ToList();

        static readonly Dictionary<string, int> Versions = new Dictionary<string, int>
        {
            ["products"] = 3, ["bonusProducts"] = 2, ["specials"] = 2, ["bonuses"] = 4, ["statuses"] = 1
        };

        readonly HashSet<string> orders = new HashSet<string>();

        /// <summary>How long a special offer lasts, in milliseconds.</summary>
        public long SpecialDuration { get; set; } = 24 * 3600 * 1000;

        /// <summary>The coins a new user gets, the "start" bonus.</summary>
        public long WelcomeCoins { get; set; } = BonusValues["start"];

        /// <summary>The games listed as coming soon (State 2).</summary>
        public HashSet<string> Soon { get; } = new HashSet<string>();

        public static int StatusOf(long points)
        {
            int s = 1;
            while (s < StatusThresholds.Length && points >= StatusThresholds[s]) s++;
            return s;
        }

        static JObject Product(string status, string id, double price, long points, long bonus, bool best, bool popular, bool byDefault) => new JObject
        {
            ["status"] = status, ["productId"] = id, ["price"] = price, ["points"] = points, ["bonus"] = bonus,
            ["statusPoints"] = (long)Math.Round(price * 100), ["bestOffer"] = best, ["popularOffer"] = popular, ["defaultOffer"] = byDefault
        };

        void MapCatalogue()
        {
            Map("GET", "/mobile/products/list", AnyAuth, c => Listing(c, "products", Products, new object[0]));
            Map("GET", "/mobile/products/bonuses", AnyAuth, c => Listing(c, "bonusProducts", BonusProducts, new object[0]));
            Map("GET", "/mobile/products/specials", AnyAuth, c => new JObject(Listing(c, "specials", Specials, new object[0])) { ["duration"] = SpecialDuration });
            Map("GET", "/mobile/bonuses/list", AnyAuth, c => Listing(c, "bonuses", BonusValues.ToDictionary(b => b.Key, b => b.Key == "start" ? WelcomeCoins : b.Value), new JObject()));
            Map("GET", "/mobile/statuses/list", AnyAuth, c => Listing(c, "statuses",
                StatusNames.Select((n, i) => new { name = n, id = i + 1, points = StatusThresholds[i] }), new object[0]));
            Map("GET", "/mobile/config/ftp", AnyAuth, c => new { value = BaseUrl + "/slots/" });
            Map("GET", "/mobile/slots/enabled", AnyAuth, c => new
            {
                items = Games.Select(g => new { title = g.Title, name = g.Id, level = g.MinLevel, state = Soon.Contains(g.Id) ? 2 : g.State, version = g.Version })
            });
            Map("GET", "/slots/", NoAuth, Bundle);
            Map("POST", "/mobile/purchase/handle", AnyAuth, Purchase);
        }

        JObject Listing(Call c, string name, object items, object empty)
        {
            int version = Versions[name];
            return new JObject { ["version"] = version, ["items"] = JToken.FromObject(c["version"] == version.ToString() ? empty : items) };
        }

        static object Bundle(Call c)
        {
            var id = c.Arg.EndsWith(".unity3d", StringComparison.Ordinal) ? c.Arg.Substring(0, c.Arg.Length - 8) : "";
            if (!GamesById.ContainsKey(id)) throw NotFound("No bundle " + c.Arg);
            // In this stub, every known id gets the same 4096 zero bytes, whatever its version,
            // unlike the game's server, which sends the slot's own bundle.
            return new byte[4096];
        }

        object Purchase(Call c)
        {
            var receipt = c.Need("receipt");
            var expected = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(receipt + "|store-stand-in")));
            if (c.Need("signature") != expected) throw new ApiException(400, "INVALID_SIGNATURE", "The receipt signature does not match");
            JObject r;
            try
            {
                r = JObject.Parse(receipt);
            }
            catch (JsonException)
            {
                throw Bad("receipt must be JSON");
            }
            string productId = (string)r["productId"], orderId = (string)r["orderId"], prefix = c["prefix"] ?? "";
            if (string.IsNullOrEmpty(productId) || string.IsNullOrEmpty(orderId)) throw Bad("receipt needs productId and orderId");
            if (prefix.Length > 0 && productId.StartsWith(prefix, StringComparison.Ordinal)) productId = productId.Substring(prefix.Length);
            var item = Products.Concat(BonusProducts).Concat(Specials).FirstOrDefault(i => (string)i["productId"] == productId)
                ?? throw NotFound("No product " + productId);
            if (!orders.Add(orderId)) throw Conflict("ORDER_ALREADY_HANDLED");
            var u = c.User;
            u.Purchases++;
            long points = (long)item["points"], bonus = (long?)item["bonus"] ?? 0;
            u.Balance += points + points * bonus / 100;
            u.StatusPoints += (long)Math.Round((double)item["price"] * 100);
            var o = StatusInfo(u);
            o["balance"] = u.Balance;
            return o;
        }
    }
}
