using System;
using System.Globalization;
using System.IO;
using UnityEngine.Hosting;

namespace Player
{
    /// <summary>
    /// The typed commands: wait &lt;seconds&gt;, show and quit.
    /// </summary>
    public sealed class Commands
    {
        private readonly TextWriter output;

        public Commands(TextWriter output)
        {
            this.output = output;
        }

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
                case "quit":
                    return false;
                default:
                    output.WriteLine("unknown command: " + parts[0]);
                    break;
            }
            return !Engine.QuitRequested;
        }
    }
}
