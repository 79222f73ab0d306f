// Stand-in for the game's server: social binding, friends, rankings, gifts, invitations and e-mails.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Social calls. A token of the social stand-in is "net-token-socialId" (ok, vk, mm), sent as Base64
    /// of its ASCII bytes. "Friends" are the other players bound to the same network.
    /// </summary>
    public sealed partial class Server
    {
        /// <summary>A blank 1x1 PNG, served as the avatar image of the social network's profiles.</summary>
        static readonly byte[] Avatar = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        void MapSocial()
        {
            Map("GET", "/avatar.png", NoAuth, c => Avatar);
            Map("POST", "/mobile/users/merge-profile", AnyAuth, c => Bind(c, true));
            Map("POST", "/mobile/users/bind-social-info", AnyAuth, c => Bind(c, false));
            Map("GET", "/mobile/users/social-friends/", AnyAuth, SocialFriends);
            Map("GET", "/mobile/users/ok/friends-for-gift", AnyAuth, c => new
            {
                items = BoundTo("ok", c.User).Where(x => !c.User.SentGifts.Contains(GiftKey(x, c.Now))).Select(x => x.ProfileRefs["ok"])
            });
            Map("GET", "/mobile/users/ok/ranking-lists", AnyAuth, Ranking);
            Map("POST", "/mobile/gift/ok/send", AnyAuth, SendGift);
            Map("GET", "/mobile/gift/list", AnyAuth, c => new
            {
                reward = BonusValues["gift_to_friend"],
                gifts = c.User.Gifts.Select(g => new { date = g.Date, uuid = g.Uuid, socialId = g.SocialId })
            });
            Map("GET", "/mobile/gift/get", AnyAuth, TakeGift);
            Map("GET", "/mobile/gift/v2/count", AnyAuth, c => new { value = c.User.Gifts.Count });
            Map("POST", "/mobile/bonus/invite/via-social-net/", AnyAuth, Invite);
            Map("POST", "/mobile/users/android/check-emails", AnyAuth, c =>
            {
                var email = c.Need("emails").Split(',').Select(e => e.Trim()).FirstOrDefault(users.ContainsKey);
                return new { email = email ?? throw NotFound("None of these e-mails is registered") };
            });
        }

        static (string Net, string Id) ParseToken(string token)
        {
            var m = Regex.Match(FromBase64(token ?? "") ?? "", "^(ok|vk|mm)-token-(.+)$");
            return m.Success ? (m.Groups[1].Value, m.Groups[2].Value) : (null, null);
        }

        static string GiftKey(User recipient, DateTime now) => recipient.Id + "|" + now.ToString("yyyy-MM-dd");

        IEnumerable<User> BoundTo(string net, User except) => users.Values.Where(x => x != except && x.ProfileRefs.ContainsKey(net));

        string SocialIdOf(User u, Call c) => u.ProfileRefs.TryGetValue("ok", out var id) ? id : ParseToken(c["token"]).Id ?? "";

        object Bind(Call c, bool merge)
        {
            var socialId = c.Need("socialId");
            var net = (c["networkType"] ?? "ok").ToLowerInvariant();
            var token = ParseToken(c["token"]);
            if (token.Net != net || token.Id != socialId) throw NotFound("No " + net + " profile " + socialId + " for this token");
            var u = c.User;
            bool taken = BoundTo(net, u).Any(x => x.ProfileRefs[net] == socialId);
            if (taken || u.ProfileRefs.TryGetValue(net, out var mine) && mine != socialId) throw Conflict("PROFILE_MERGE_IS_NOT_AVAILABLE");
            if (!u.References.Contains(net)) u.References.Add(net);
            u.ProfileRefs[net] = socialId;
            if (!merge) return new { status = "OK" };
            long reward = u.MergeRewarded ? 0 : MergeReward;
            u.MergeRewarded = true;
            u.Balance += reward;
            return new { reward };
        }

        object SocialFriends(Call c)
        {
            int i = c.Arg.IndexOf('/');
            var net = i < 0 ? c.Arg : c.Arg.Substring(0, i);
            if (net != "ok" && net != "vk" && net != "mm") throw NotFound("No social network " + net);
            if (i < 0 || i == c.Arg.Length - 1) throw Bad("token may not be empty");
            return new { items = BoundTo(net, c.User).Select(x => x.ProfileRefs[net]) };
        }

        object Ranking(Call c)
        {
            var u = c.User;
            var players = users.Values.Where(x => x == u || x.ProfileRefs.ContainsKey("ok")).OrderByDescending(x => x.Balance).ThenBy(x => x.Id).ToList();
            JObject Entry(User x) => new JObject
            {
                ["status"] = x.Status, ["socialId"] = x == u ? SocialIdOf(u, c) : x.ProfileRefs["ok"], ["level"] = x.Level,
                ["rank"] = players.IndexOf(x) + 1, ["balance"] = x.Balance, ["giftRecieved"] = u.SentGifts.Contains(GiftKey(x, c.Now))
            };
            JObject List() => new JObject { ["rankList"] = new JArray(players.Take(50).Select(Entry)), ["userRank"] = Entry(u) };
            return new JObject { ["duringAllTimeFriendsRankList"] = List(), ["duringAllTimeRankList"] = List() };
        }

        object SendGift(Call c)
        {
            var recipient = c.Need("recipient");
            var to = BoundTo("ok", c.User).FirstOrDefault(x => x.ProfileRefs["ok"] == recipient) ?? throw NotFound("No player with ok id " + recipient);
            if (!c.User.SentGifts.Add(GiftKey(to, c.Now))) throw Conflict("GIFT_ALREADY_SENT");
            var from = SocialIdOf(c.User, c);
            to.Gifts.Add(new Gift { Uuid = Uuid(), SocialId = from.Length > 0 ? from : "user" + c.User.Id, Date = Millis(c.Now) });
            return new { status = "OK" };
        }

        object TakeGift(Call c)
        {
            var uuid = c.Need("uuid");
            var gift = c.User.Gifts.FirstOrDefault(g => g.Uuid == uuid) ?? throw NotFound("No gift " + uuid);
            c.User.Gifts.Remove(gift);
            c.User.Balance += BonusValues["gift_to_friend"];
            return new { status = "OK" };
        }

        object Invite(Call c)
        {
            var net = c.Arg;
            if (net != "ok" && net != "vk") throw NotFound("No invitations for " + net);
            var fresh = c.Need("recipients").Split(',').Select(r => r.Trim()).Where(r => r.Length > 0).Distinct()
                .Count(r => c.User.Invited.Add(net + ":" + r));
            long reward = fresh * BonusValues["invite_" + net];
            c.User.Balance += reward;
            return new { reward };
        }
    }
}
