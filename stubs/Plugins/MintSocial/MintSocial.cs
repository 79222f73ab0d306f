// Stand-in for the MintSocial sign-in SDK (Odnoklassniki and VKontakte).
using System;
using System.Collections.Generic;
using System.Linq;

namespace MintSocial
{
    public sealed class Provider
    {
        public static readonly Provider ODNOKLASSNIKI = new Provider("ok", "52014816559297");
        public static readonly Provider VKONTAKTE = new Provider("vk", "100100");

        private Provider(string name, string groupId)
        {
            Name = name;
            GroupId = groupId;
        }

        public string Name { get; }

        /// <summary>The application's group in this network, joined by SocialProfile.JoinGroup.</summary>
        public string GroupId { get; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class UserProfile
    {
        public UserProfile(string profileId, string firstName, string lastName, string username, string email, string avatarLink)
        {
            ProfileId = profileId;
            FirstName = firstName;
            LastName = lastName;
            Username = username;
            Email = email;
            AvatarLink = avatarLink;
        }

        public string ProfileId { get; }
        public string FirstName { get; }
        public string LastName { get; }
        public string Username { get; }
        public string Email { get; }
        public string AvatarLink { get; }

        public string GetFullName()
        {
            return ((FirstName ?? "") + " " + (LastName ?? "")).Trim();
        }
    }

    public sealed record SentInvite(Provider Provider, string[] Ids, string Text);

    /// <summary>What the stand-in network answers; the player and tests change these.</summary>
    public static class SocialSettings
    {
        private const string Avatar = "http://127.0.0.1/avatar.png";

        public static bool LoginSucceeds = true;
        public static string LoginError = "Authorization failed";
        public static UserProfile Profile = new UserProfile("500100", "Иван", "Петров", "ivan.petrov", "ivan.petrov@mail.test", Avatar);
        public static List<UserProfile> Friends = new List<UserProfile>
        {
            new UserProfile("500101", "Мария", "Иванова", "maria.ivanova", "maria@mail.test", Avatar),
            new UserProfile("500102", "Алексей", "Смирнов", "alexey.smirnov", "alexey@mail.test", Avatar),
            new UserProfile("500103", "Ольга", "Кузнецова", "olga.kuznetsova", "olga@mail.test", Avatar),
            new UserProfile("500104", "Дмитрий", "Попов", "dmitry.popov", "dmitry@mail.test", Avatar),
            new UserProfile("500105", "Елена", "Соколова", "elena.sokolova", "elena@mail.test", Avatar),
            new UserProfile("500106", "Сергей", "Лебедев", "sergey.lebedev", "sergey@mail.test", Avatar),
        };
        public static readonly List<SentInvite> Invites = new List<SentInvite>();
        internal static readonly HashSet<string> JoinedGroups = new HashSet<string>();
        internal static readonly HashSet<Provider> Sessions = new HashSet<Provider>();
    }

    public static class SocialProfile
    {
        /// <summary>
        /// In this stub, sign-in sends no request to any network. SocialSettings.LoginSucceeds
        /// alone decides the result, and onSuccess or onError runs before Login returns. Success
        /// just records the provider in Sessions, and that set is what IsSessionValid and the other
        /// calls below check.
        /// </summary>
        public static void Login(Provider provider, Action onSuccess, Action<string> onError)
        {
            UnityEngine.Debug.Log("MintSocial: login " + provider + (SocialSettings.LoginSucceeds ? "" : " failed: " + SocialSettings.LoginError));
            if (!SocialSettings.LoginSucceeds)
            {
                onError?.Invoke(SocialSettings.LoginError);
                return;
            }
            SocialSettings.Sessions.Add(provider);
            onSuccess?.Invoke();
        }

        public static void Logout(Provider provider)
        {
            SocialSettings.Sessions.Remove(provider);
            UnityEngine.Debug.Log("MintSocial: logout " + provider);
        }

        public static bool Authentication(Provider provider)
        {
            return IsSessionValid(provider);
        }

        public static bool IsSessionValid(Provider provider)
        {
            return provider != null && SocialSettings.Sessions.Contains(provider) && SocialSettings.Profile != null;
        }

        public static UserProfile GetCurrentProfile(Provider provider)
        {
            return IsSessionValid(provider) ? SocialSettings.Profile : null;
        }

        public static string GetProfileID(Provider provider)
        {
            return GetCurrentProfile(provider)?.ProfileId;
        }

        /// <summary>Profiles known to the network (friends and the user) for the given ids, in their order.</summary>
        public static List<UserProfile> LoadFriendsByIDs(Provider provider, List<string> ids)
        {
            var result = new List<UserProfile>();
            if (!IsSessionValid(provider) || ids == null)
            {
                return result;
            }
            var known = SocialSettings.Friends.Append(SocialSettings.Profile).ToList();
            foreach (var id in ids.Distinct())
            {
                result.AddRange(known.Where(p => p != null && p.ProfileId == id).Take(1));
            }
            return result;
        }

        public static void Invite(Provider provider, string[] ids, string text, Action onSuccess, Action<string> onError)
        {
            if (!IsSessionValid(provider))
            {
                onError?.Invoke("Session is not valid");
                return;
            }
            SocialSettings.Invites.Add(new SentInvite(provider, ids ?? new string[0], text));
            UnityEngine.Debug.Log("MintSocial: invite " + provider + " [" + string.Join(",", ids ?? new string[0]) + "] sent");
            onSuccess?.Invoke();
        }

        public static bool JoinGroup(Provider provider)
        {
            if (!IsSessionValid(provider))
            {
                return false;
            }
            SocialSettings.JoinedGroups.Add(provider.GroupId);
            UnityEngine.Debug.Log("MintSocial: join group " + provider.GroupId + " in " + provider);
            return true;
        }

        public static bool IsAlreadyJoinedGroup(Provider provider, string groupId)
        {
            return IsSessionValid(provider) && SocialSettings.JoinedGroups.Contains(groupId);
        }
    }

    public static class SocialUtil
    {
        /// <summary>
        /// In this stub, the social network does not issue this token. It is built from the
        /// provider name and the current profile id, so a valid session on "vk" for profile 500100
        /// gives "vk-token-500100". Without a session it is null.
        /// </summary>
        public static string GetAccessToken(Provider provider)
        {
            var profile = SocialProfile.GetCurrentProfile(provider);
            return profile == null ? null : provider.Name + "-token-" + profile.ProfileId;
        }
    }
}
