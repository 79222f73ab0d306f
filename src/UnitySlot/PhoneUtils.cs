using Device;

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
    }
}
