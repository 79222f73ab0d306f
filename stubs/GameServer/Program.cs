// Stand-in for the game's server: the command line host (--port 5080 --seed 1 --soon fruit --coins 50000).
using System;
using System.Threading;

namespace GameServer
{
    /// <summary>Runs the server until Ctrl+C or the end of the process.</summary>
    static class Program
    {
        static void Main(string[] args)
        {
            int port = 5080, seed = 1;
            string soon = "";
            long? coins = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
                if (args[i] == "--soon") soon = args[i + 1];
                if (args[i] == "--coins") coins = long.Parse(args[i + 1]);
            }
            using var server = new Server(port, seed);
            server.Soon.UnionWith(soon.Split(',', StringSplitOptions.RemoveEmptyEntries));
            server.WelcomeCoins = coins ?? server.WelcomeCoins;
            server.Start();
            Console.WriteLine("GameServer listening on " + server.BaseUrl);
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            stop.Wait();
        }
    }
}
