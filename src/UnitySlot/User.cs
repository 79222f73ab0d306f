/*
 * Holds the player's state as static properties that other code fills in, plus a few mutators. The
 * Clear methods reset the temporary copies and the new-level and new-status flags in
 * SessionData.Instance, not the properties here. The slot methods tie disk and prefs together: a
 * slot's presence is its file at AsyncHttpClient.GetSlotPath. Its stored version lives in
 * GamePrefs under "slotVersion_" plus the id; UpdateSlotVersion sets it from the session slot list
 * and DeleteSlot blanks it.
 */
using System.Collections.Generic;
using System.IO;
using Core.Server;
using MintSocial;

namespace UnitySlot
{
    /// <summary>
    /// The logged-in player as the client shows it: coins, level and experience, status, merged
    /// social references and the downloaded slots.
    /// </summary>
    public static class User
    {
        public static long ID { get; set; }

        public static long Coins { get; set; }

        public static long Level { get; set; }

        public static double Experience { get; set; }

        public static long MinExperience { get; set; }

        public static long MaxExperience { get; set; }

        public static StatusType CurrentStatus { get; set; }

        public static StatusType NextStatus { get; set; }

        public static double PreviousStatusPoints { get; set; }

        public static double CurrentStatusPoints { get; set; }

        public static double NextStatusPoints { get; set; }

        public static List<string> MergedReferences { get; set; }

        public static Dictionary<string, string> ProfileReferences { get; set; }

        public static UserProfile UserSocialProfile { get; private set; }

        public static void AddCoins(int coins)
        {
            // The int is widened to long; a negative argument subtracts coins.
            Coins += coins;
        }

        public static void AddExperiens(double experience)
        {
            // Only Experience changes; Level, MinExperience and MaxExperience are left for other
            // code to update.
            Experience += experience;
        }

        public static void UpdateSocialProfile(UserProfile profile)
        {
            UserSocialProfile = profile;
        }

        public static void ClearUserProfile()
        {
            UserSocialProfile = null;
        }

        public static void ClearTempUserBalanceData()
        {
            SessionData.Instance.TempUserBalance = 0;
        }

        public static void ClearTempUserLevelData()
        {
            var session = SessionData.Instance;
            session.TempUserLevel = 0;
            session.TempUserExperience = 0;
            session.TempUserMinExperience = 0;
            session.TempUserMaxExperience = 0;
        }

        public static void ClearTempUserStatusData()
        {
            SessionData.Instance.TempUserStatus = 0;
        }

        public static void ClearNewLevelState()
        {
            SessionData.Instance.IsNewLevel = false;
        }

        public static void ClearNewStatusState()
        {
            SessionData.Instance.IsNewStatus = false;
        }

        /// <summary>
        /// A slot counts as downloaded while its bundle file is on disk.
        /// </summary>
        public static bool IsSlotDownloaded(string slotId)
        {
            return File.Exists(AsyncHttpClient.GetSlotPath(slotId));
        }

        public static void DeleteSlot(string slotId)
        {
            // File.Delete does not throw when the file is already gone, and the version entry is
            // cleared either way.
            File.Delete(AsyncHttpClient.GetSlotPath(slotId));
            GamePrefs.Add("slotVersion_" + slotId, string.Empty);
        }

        /// <summary>
        /// Records the version of the server's list that the slot was downloaded with; the stored
        /// list no longer asks for its update.
        /// </summary>
        public static void UpdateSlotVersion(string slotId)
        {
            // With no list in the session an empty one is used, so Find returns null and the
            // stored version ends up empty.
            var slots = SessionData.Instance.SlotList ?? new List<SlotInfo>();
            var slot = slots.Find(s => s.Id == slotId);
            if (slot != null)
            {
                slot.UpdateSlot = false;
                SessionData.Instance.SlotList = slots;
            }
            // Example: slot "x" with Version 3 stores "3" under "slotVersion_x". An id not in the
            // list stores an empty string, the same value DeleteSlot writes.
            GamePrefs.Add("slotVersion_" + slotId, slot != null ? slot.Version.ToString() : string.Empty);
        }
    }
}
