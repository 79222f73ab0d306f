using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;

namespace Player
{
    /// <summary>
    /// The typed commands: wait &lt;seconds&gt;, show, click &lt;object name or path&gt;,
    /// type &lt;field&gt; &lt;text&gt;, key &lt;KeyCode&gt;, answer &lt;button&gt;,
    /// server stop|start|close-sessions and quit.
    /// </summary>
    public sealed class Commands
    {
        private readonly TextWriter output;

        public Commands(TextWriter output)
        {
            this.output = output;
        }

        /// <summary>
        /// The server stand-in of the run, when the player started it.
        /// </summary>
        public GameServer.Server Server { get; set; }

        /// <summary>
        /// Runs one command line; false when the player should stop.
        /// </summary>
        public bool Execute(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return true;
            }
            var argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            switch (parts[0])
            {
                case "wait":
                    Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Screen.Print(output);
                    break;
                case "click":
                    Report(Click(argument));
                    break;
                case "type":
                    Report(Type(argument));
                    break;
                case "key":
                    Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), argument, true));
                    Engine.Step();
                    break;
                case "answer":
                    Report(NativeDialogs.Answer(argument) ? null : "no dialog with the button " + argument);
                    Engine.Step();
                    break;
                case "server":
                    Report(ServerCommand(argument));
                    Engine.Step();
                    break;
                case "quit":
                    return false;
                default:
                    output.WriteLine("unknown command: " + parts[0]);
                    break;
            }
            return !Engine.QuitRequested;
        }

        /// <summary>
        /// What NGUI does on a touch: OnClick to the object's scripts (its UIButton runs its
        /// onClick list), then one frame. A hidden object, a disabled button or a switched-off
        /// collider takes no touch.
        /// </summary>
        public static string Click(string nameOrPath)
        {
            var target = Find(nameOrPath);
            if (target == null)
                return "nothing visible named " + nameOrPath;
            var button = target.GetComponent<UIButton>();
            var collider = target.GetComponent<Collider>();
            if ((button != null && !button.isEnabled) || (collider != null && !collider.enabled))
                return nameOrPath + " is disabled";
            target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            Engine.Step();
            return null;
        }

        /// <summary>
        /// Stops or starts the server stand-in (a lost connection), or makes it forget every
        /// session (a broken one).
        /// </summary>
        private string ServerCommand(string argument)
        {
            if (Server == null)
                return "no server stand-in in this run";
            switch (argument)
            {
                case "stop": Server.Stop(); break;
                case "start": Server.Start(); break;
                case "close-sessions": Server.CloseSessions(); break;
                default: return "server stop|start|close-sessions";
            }
            return null;
        }

        /// <summary>
        /// What the keyboard does in an input field: the text (the rest of the line, maybe
        /// empty) goes into the field's label.
        /// </summary>
        public static string Type(string argument)
        {
            var parts = argument.Split(new[] { ' ' }, 2);
            var field = Find(parts[0]);
            if (field == null || field.GetComponent<UILabel>() == null)
                return "no text field named " + parts[0];
            field.GetComponent<UILabel>().text = parts.Length > 1 ? parts[1] : string.Empty;
            return null;
        }

        /// <summary>
        /// An active object by path (a/b/c, matched at its end) or by name; the last made wins.
        /// </summary>
        public static GameObject Find(string nameOrPath)
        {
            var found = GameObject.Find(nameOrPath);
            if (found != null)
                return found;
            return Engine.RootObjects.SelectMany(r => r.GetComponentsInChildren<Transform>())
                .Where(t => t.gameObject.activeInHierarchy && (Screen.PathOf(t) + "/").EndsWith("/" + nameOrPath + "/"))
                .Select(t => t.gameObject).LastOrDefault();
        }

        private void Report(string error)
        {
            if (error != null)
            {
                output.WriteLine(error);
            }
        }
    }
}
