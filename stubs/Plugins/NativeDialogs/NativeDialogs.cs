// Stand-in for the Native Dialogs plug-in: the phone's native message boxes.
using System;
using System.Collections.Generic;

public class NativeDialogs
{
    public sealed class MessageBox
    {
        internal Action<string> Callback;

        public string Title { get; internal set; }
        public string Message { get; internal set; }
        public string[] Buttons { get; internal set; }
    }

    private static readonly List<MessageBox> open = new List<MessageBox>();

    public static NativeDialogs Instance { get; } = new NativeDialogs();

    /// <summary>The topmost open message box, or null when none is open.</summary>
    public static MessageBox Current
    {
        get { return open.Count > 0 ? open[open.Count - 1] : null; }
    }

    public void ShowMessageBox(string title, string message, string[] buttons, bool cancelable, Action<string> callback)
    {
        open.Add(new MessageBox { Title = title, Message = message, Buttons = buttons ?? new string[0], Callback = callback });
        UnityEngine.Debug.Log("NativeDialogs: " + title + " | " + message + " [" + string.Join("|", buttons ?? new string[0]) + "]");
    }

    /// <summary>Presses a button of the topmost box: closes it and passes the button text to its callback.</summary>
    public static bool Answer(string button)
    {
        var box = Current;
        if (box == null || Array.IndexOf(box.Buttons, button) < 0)
        {
            return false;
        }
        open.Remove(box);
        UnityEngine.Debug.Log("NativeDialogs: answered " + button);
        box.Callback?.Invoke(button);
        return true;
    }
}

namespace NativeDialogsShared
{
    internal static class DialogsShared
    {
    }
}
