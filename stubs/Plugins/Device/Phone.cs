// Stand-in for the phone: device account, network, toasts, sharing and local notifications.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Device
{
    public sealed record SentShare(string Kind, string Text, string Recipient);

    public sealed record LocalNotification(int Id, DateTime FireTime, string Title, string Text);

    public static class Phone
    {
        public static string Login = "player@device.test";
        public static bool NetworkAvailable = true;

        /// <summary>A stable id of this device, derived from the machine and user names.</summary>
        public static string DeviceId = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToString();

        public static readonly List<string> Toasts = new List<string>();
        public static readonly List<SentShare> Shares = new List<SentShare>();
        public static readonly List<LocalNotification> Notifications = new List<LocalNotification>();
        public static int AppSettingsOpened;

        public static void ShowToast(string text)
        {
            Toasts.Add(text);
            UnityEngine.Debug.Log("Phone: toast " + text);
        }

        /// <summary>Opens a share popup of the given kind: email, sms, whatsapp, vk, ok or g+.</summary>
        public static void Share(string kind, string text, string recipient)
        {
            Shares.Add(new SentShare(kind, text, recipient));
            UnityEngine.Debug.Log("Phone: share " + kind + (recipient == null ? "" : " to " + recipient) + ": " + text);
        }

        public static void OpenAppSettings()
        {
            AppSettingsOpened++;
            UnityEngine.Debug.Log("Phone: app settings opened");
        }

        /// <summary>Schedules a local notification, replacing one with the same id.</summary>
        public static void Schedule(int id, DateTime fireTime, string title, string text)
        {
            Notifications.RemoveAll(n => n.Id == id);
            Notifications.Add(new LocalNotification(id, fireTime, title, text));
            UnityEngine.Debug.Log("Phone: notification " + id + " at " + fireTime.ToString("yyyy-MM-dd HH:mm:ss") + ": " + title + " | " + text);
        }

        public static void Cancel(int id)
        {
            Notifications.RemoveAll(n => n.Id == id);
            UnityEngine.Debug.Log("Phone: notification " + id + " cancelled");
        }

        public static void CancelAll()
        {
            Notifications.Clear();
            UnityEngine.Debug.Log("Phone: all notifications cancelled");
        }
    }
}
