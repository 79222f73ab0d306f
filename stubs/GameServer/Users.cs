// Stand-in for the game's server: accounts, sessions, profile, levels, cumulative bonus, likes and ads.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>A player account as the server keeps it; SentGifts holds "recipientId|yyyy-MM-dd".</summary>
    public sealed class User
    {
        public long Id { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string Session { get; set; }
        public string BundleVersion { get; set; }
        public long Balance { get; set; }
        public int Level { get; set; } = 1;
        public long Exp { get; set; }
        public long StatusPoints { get; set; }
        public int Status => Server.StatusOf(StatusPoints);
        public int BonusStep { get; set; } = 1;
        public DateTime BonusDue { get; set; }
        public bool MergeRewarded { get; set; }
        public int Purchases { get; set; }
        public List<string> ObtainedBonuses { get; } = new List<string>();
        public List<string> References { get; } = new List<string>();
        public Dictionary<string, string> ProfileRefs { get; } = new Dictionary<string, string>();
        public List<Gift> Gifts { get; } = new List<Gift>();
        public HashSet<string> SentGifts { get; } = new HashSet<string>();
        public HashSet<string> Invited { get; } = new HashSet<string>();
        public Dictionary<string, Play> Plays { get; } = new Dictionary<string, Play>();
    }

    /// <summary>A gift in a user's box; SocialId "system" is a gift from the game, Date is Unix ms.</summary>
    public sealed class Gift
    {
        public string Uuid { get; set; }
        public string SocialId { get; set; }
        public long Date { get; set; }
    }

    /// <summary>Accounts and everything about the player outside the catalogues, games and social calls.</summary>
    public sealed partial class Server
    {
        public const int MaxLevel = 100;
        public static readonly int[] AllBets = { 1, 2, 3, 5, 10, 20, 30, 50, 100, 200, 300, 500 };
        public static readonly long[] StepRewards = { 1000, 2000, 3000, 4000, 5000 };
        public static readonly double[] Prizes = { 1000, 2000, 2500, 3000, 4000, 5000, 7500, 10000, 15000, 20000, 25000, 50000 };
        public static readonly TimeSpan BonusInterval = TimeSpan.FromMinutes(10);

        static readonly Dictionary<string, string> LikeKeys = new Dictionary<string, string>
        {
            ["likeGPlus"] = "like_gplus", ["likeVK"] = "like_vk", ["likeOK"] = "like_ok", ["likeMM"] = "like_mm"
        };

        public static long ExpFor(int level) => 250L * level * (level - 1);

        public static int[] BetsFor(int level) => AllBets.Take(Math.Min(AllBets.Length, 4 + level)).ToArray();

        void MapUsers()
        {
            Map("POST", "/mobile/users/android/create", NoAuth, c => Register(c, "email"));
            Map("POST", "/mobile/users/ios/create", NoAuth, c => Register(c, "login"));
            Map("PUT", "/mobile/users/restore", NoAuth, Restore);
            Map("GET", "/mobile/users/init-session", PasswordAuth, c => new { uuid = c.User.Session = Uuid() });
            Map("GET", "/mobile/users/info", AnyAuth, Info);
            Map("GET", "/mobile/users/status/info", AnyAuth, c => StatusInfo(c.User));
            Map("POST", "/mobile/users/bundle-version", AnyAuth, c =>
            {
                c.User.BundleVersion = c["version"];
                return new JObject();
            });
            Map("GET", "/mobile/bonus/accumulative", AnyAuth, Accumulative);
            Map("GET", "/mobile/fortune/prizes", AnyAuth, c => new { items = Prizes });
            Map("GET", "/mobile/bonus/like/", AnyAuth, Like);
            Map("GET", "/mobile/bonuses/advert/get", AnyAuth, c => new { isAvailable = c["bonus"] == "AdColony" && c.User.Level >= 2 });
            Map("GET", "/adcolony/v4vc", NoAuth, AdReward);
        }

        User CreateUser(string login)
        {
            if (users.ContainsKey(login)) throw Conflict("USER_ALREADY_EXISTS");
            var now = Clock();
            var user = new User { Id = 1000001 + users.Count, Login = login, Password = Secret(12), Balance = WelcomeCoins, BonusDue = now };
            user.Gifts.Add(new Gift { Uuid = Uuid(), SocialId = "system", Date = Millis(now) });
            users.Add(login, user);
            return user;
        }

        object Register(Call c, string key)
        {
            var login = c[key];
            if (string.IsNullOrWhiteSpace(login)) throw new ApiException(400, "may not be empty", "may not be empty");
            var user = CreateUser(login);
            return new { login = user.Login, password = user.Password };
        }

        object Restore(Call c)
        {
            var login = c.Need("login");
            if (!users.TryGetValue(login, out var user)) throw NotFound("No user " + login);
            user.Password = Secret(12);
            return new { password = user.Password, fkey = Secret(16) };
        }

        object Info(Call c)
        {
            var u = c.User;
            var o = UserBlock(u);
            o["id"] = u.Id;
            o["accBonusData"] = AccData(u, c.Now);
            o["obtainedBonuses"] = JArray.FromObject(u.ObtainedBonuses);
            o["bonusProductsUnavailable"] = u.Purchases > 0;
            o["newYearProductsUnavailable"] = false;
            o["references"] = JArray.FromObject(u.References);
            o["profileRefs"] = JObject.FromObject(u.ProfileRefs);
            return o;
        }

        static JObject UserBlock(User u) => new JObject
        {
            ["level"] = u.Level,
            ["expData"] = new JObject { ["exp"] = u.Exp, ["curLvExp"] = ExpFor(u.Level), ["nexLvExp"] = ExpFor(u.Level + 1) },
            ["balance"] = u.Balance,
            ["statusData"] = new JObject { ["status"] = u.Status, ["points"] = u.StatusPoints }
        };

        static JObject StatusInfo(User u)
        {
            int s = u.Status;
            var o = new JObject { ["currentStatus"] = new JObject { ["number"] = s, ["points"] = StatusThresholds[s - 1], ["userPoints"] = u.StatusPoints } };
            if (s < StatusThresholds.Length) o["nextStatus"] = new JObject { ["number"] = s + 1, ["points"] = StatusThresholds[s] };
            return o;
        }

        void LevelUp(User u, JObject reply)
        {
            int from = u.Level;
            long bonus = 0;
            string next = null;
            while (u.Level < MaxLevel && u.Exp >= ExpFor(u.Level + 1))
            {
                u.Level++;
                bonus += 1000L * u.Level;
                next = Games.FirstOrDefault(g => g.MinLevel == u.Level)?.Id ?? next;
            }
            if (u.Level == from) return;
            u.Balance += bonus;
            var data = new JObject { ["bets"] = new JArray(BetsFor(u.Level)), ["nextLvBonus"] = bonus };
            if (next != null) data["nextSlot"] = next;
            reply["nextLvData"] = data;
        }

        static JObject AccData(User u, DateTime now) => new JObject
        {
            ["step"] = u.BonusStep,
            ["remainingTime"] = Math.Max(0L, (long)(u.BonusDue - now).TotalMilliseconds),
            ["reward"] = StepRewards[u.BonusStep - 1]
        };

        object Accumulative(Call c)
        {
            var u = c.User;
            long wheel = 0;
            if (c.Now >= u.BonusDue)
            {
                if (u.BonusStep == StepRewards.Length && string.Equals(c["fortune"], "true", StringComparison.OrdinalIgnoreCase))
                {
                    int n = Prizes.Length, r = random.Next(n * (n + 1) / 2), i = 0;
                    while ((r -= n - i) >= 0) i++;
                    wheel = (long)Prizes[i];
                    u.Balance += wheel;
                }
                else
                {
                    u.Balance += StepRewards[u.BonusStep - 1];
                }
                u.BonusStep = u.BonusStep % StepRewards.Length + 1;
                u.BonusDue = c.Now + BonusInterval;
            }
            var o = AccData(u, c.Now);
            o["fortuneWheelReward"] = wheel;
            return o;
        }

        object Like(Call c)
        {
            bool noReward = c.Arg.StartsWith("noReward/", StringComparison.Ordinal);
            var system = noReward ? c.Arg.Substring(9) : c.Arg;
            if (!LikeKeys.TryGetValue(system, out var key)) throw NotFound("No bonus " + system);
            var u = c.User;
            if (u.ObtainedBonuses.Contains(system))
            {
                if (noReward) return new { reward = 0 };
                throw Conflict("BONUS_ALREADY_OBTAINED");
            }
            u.ObtainedBonuses.Add(system);
            long reward = noReward ? 0 : BonusValues[key];
            u.Balance += reward;
            return new { reward };
        }

        object AdReward(Call c)
        {
            var id = c.Need("id");
            var u = users.Values.FirstOrDefault(x => x.Id.ToString() == id) ?? throw NotFound("No user with id " + id);
            if (!long.TryParse(c.Need("amount"), out long amount) || amount < 0) throw Bad("amount must be a whole number");
            u.Balance += amount;
            return new { status = "vc_success" };
        }
    }
}
