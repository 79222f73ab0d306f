using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine.Hosting;

namespace Player
{
    /// <summary>
    /// Points the engine at the data folder and the game's resources, points the client at the
    /// server through its variables file, and registers the scenes and prefabs.
    /// </summary>
    public static class Host
    {
        public static void Configure(string dataPath, string serverUrl)
        {
            Engine.DataPath = Directory.CreateDirectory(dataPath).FullName;
            var shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
            var overrides = Directory.CreateDirectory(Path.Combine(Engine.DataPath, "Resources")).FullName;
            var variables = JObject.Parse(File.ReadAllText(Path.Combine(shipped, "variables.json")));
            variables["ServerUrl"] = serverUrl;
            variables["ProductionSlotsUrl"] = serverUrl + "/slots/";
            File.WriteAllText(Path.Combine(overrides, "variables.json"), variables.ToString());
            AdColony.RewardCallbackUrl = serverUrl + "/adcolony/v4vc";
            Engine.ResourceFolders.Clear();
            Engine.ResourceFolders.Add(overrides);
            Engine.ResourceFolders.Add(shipped);
            Scenes.Register();
        }

        public static void Start()
        {
            Engine.LoadScene("SplashScreen");
            Engine.Step();
        }
    }
}
