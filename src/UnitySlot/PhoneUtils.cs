using Device;
using MintSocial;
using UnityEngine;

namespace UnitySlot
{
    /// <summary>
    /// The game's bridge to the phone: the device account, the network, toasts and sharing.
    /// </summary>
    public static class PhoneUtils
    {
        public static string GetLogin()
        {
            return Phone.Login;
        }

        public static bool IsNetworkAvailable()
        {
            return Phone.NetworkAvailable;
        }

        public static void ShowToast(string text)
        {
            ShowToast(text, false);
        }

        public static void ShowToast(string text, bool longDuration)
        {
            Phone.ShowToast(text);
        }

        public static void SendEmailMessage(string subject, string body)
        {
            Phone.Share("email", subject + "\n" + body, null);
        }

        public static void SendSmsMessage(string text)
        {
            Phone.Share("sms", text, null);
        }
    
        /// <summary>
        /// The phone's Google+ "+1" view; its answer ("success", or "AlreadyJoined" after a
        /// first +1) goes back to the named object's onGetGooglePlusResult.
        /// </summary>
        public static void ShowGooglePlusPopup(string objectName)
        {
            var already = Phone.Shares.Exists(s => s.Kind == "g+");
            Phone.Share("g+", "+1", objectName);
            Answer(objectName, "onGetGooglePlusResult", already ? "AlreadyJoined" : "success");
        }

        /// <summary>
        /// The Odnoklassniki app's join-group view; its answer ("success", "AlreadyJoined" or
        /// "close") goes back to the named object's callback method.
        /// </summary>
        public static void ShowOkJoinGroup(string objectName, string groupId, string callbackMethod)
        {
            Phone.Share("ok-group", groupId, objectName);
            var provider = Provider.ODNOKLASSNIKI;
            var result = SocialProfile.IsAlreadyJoinedGroup(provider, provider.GroupId) ? "AlreadyJoined"
                : SocialProfile.JoinGroup(provider) ? "success" : "close";
            Answer(objectName, callbackMethod, result);
        }

        private static void Answer(string objectName, string method, string result)
        {
            var target = GameObject.Find(objectName);
            if (target != null)
            {
                target.SendMessage(method, result);
            }
        }
    }
}
