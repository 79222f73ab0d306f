/*
 * Parses paired command-line options, starts a local game server unless --server names one, points
 * logging and the host at the data folder, then passes each standard-input line to Commands until
 * input ends or a command returns false. The local server has to be started before Host.Configure,
 * because its BaseUrl becomes the server the host is given.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Hosting;

namespace Player
{
    /// <summary>
    /// Does the Unity player's part: starts the server stand-in, builds the scenes the game loads,
    /// runs the frames and takes typed commands, one a line, from standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = 5080;
            var seed = 1;
            var data = "data";
            string server = null;
            var soon = "";
            long? coins = null;
            // Options are read as name and value pairs, and the i + 1 bound skips a trailing name
            // that has no value; for example, args of just "--seed" leave seed at 1.
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--seed": seed = int.Parse(args[i + 1]); break;
                    case "--data": data = args[i + 1]; break;
                    case "--server": server = args[i + 1]; break;
                    case "--login": Device.Phone.Login = args[i + 1]; break;
                    case "--soon": soon = args[i + 1]; break;
                    case "--coins": coins = long.Parse(args[i + 1]); break;
                    case "--social-login": MintSocial.SocialSettings.LoginSucceeds = args[i + 1] != "fail"; break;
                    // An unknown name ends the run with exit code 2 before anything is started.
                    default: Console.Error.WriteLine("Unknown option " + args[i]); return 2;
                }
            }
            GameServer.Server gameServer = null;
            if (server == null)
            {
                gameServer = new GameServer.Server(port, seed);
                // --soon is a comma list with empty entries dropped, so an empty value adds
                // nothing.
                gameServer.Soon.UnionWith(soon.Split(',', StringSplitOptions.RemoveEmptyEntries));
                // Without --coins the server keeps its own WelcomeCoins.
                gameServer.WelcomeCoins = coins ?? gameServer.WelcomeCoins;
                var started = DateTime.UtcNow;
                // The server clock starts at launch time and advances by Unity's real time since
                // startup; 90 seconds in, it reads launch plus 90 seconds.
                gameServer.Clock = () => started.AddSeconds(Time.realtimeSinceStartup);
                gameServer.Start();
                Scenes.AddSocialFriends(gameServer);
                server = gameServer.BaseUrl;
            }
            // The log is appended to log.txt in the data folder, and the folder is created if it
            // is missing; AutoFlush writes every line out at once.
            var logFile = new StreamWriter(Path.Combine(Directory.CreateDirectory(data).FullName, "log.txt"), true) { AutoFlush = true };
            // The lock stops two log lines written at the same time from interleaving.
            Engine.LogSink = line => { lock (logFile) logFile.WriteLine(line); };
            Host.Configure(data, server);
            Host.Start();
            // Server stays null when an outside --server was given, so commands run without a
            // local server then.
            var commands = new Commands(Console.Out) { Server = gameServer };
            string line;
            while ((line = Console.ReadLine()) != null && commands.Execute(line))
            {
            }
            // Only a server this method started is stopped.
            gameServer?.Stop();
            return 0;
        }
    }
}
