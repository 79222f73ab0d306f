using UnityEngine.Hosting;
using static Player.Build;

namespace Player
{
    /// <summary>
    /// The scenes and prefabs the game loads by name, with just the objects its scripts look up.
    /// </summary>
    public static partial class Scenes
    {
        public static void Register()
        {
            Engine.RegisterScene("SplashScreen", SplashScreen);
            Engine.RegisterScene("GameHallLoader", GameHallLoader);
            RegisterHall();
            RegisterSocial();
            RegisterCashbox();
            RegisterSlot();
            RegisterGames8c();
            RegisterGames7a();
            RegisterGames7b();
            RegisterGames8a();
            RegisterGames8b();
        }

        /// <summary>
        /// The start: PrepareApplication (enabled by PrepareGameCenter) next to the loading bar on
        /// "UI Root (2D)", the Game Center object, the Loom scheduler's owner, a popup container for
        /// a lost connection and the push registration.
        /// </summary>
        private static void SplashScreen()
        {
            Node("Popups").AddComponent<PopupManager>();
            var oneSignal = Node("OneSignal").AddComponent<OneSignalController>();
            oneSignal.ProjectIdAndroid = "onesignal-app-stand-in";
            oneSignal.GoogleProjectNumber = "100200300";
            Node("GameHallMTH").AddComponent<GameHallMTH>();
            var root = Node("UI Root (2D)", tag: "UIRoot");
            var bar = LoadingBar(root);
            var prepare = root.AddComponent<PrepareApplication>();
            prepare.enabled = false;
            var gameCenter = Node("GameCenter").AddComponent<PrepareGameCenter>();
            gameCenter.PrerapeApplicationController = prepare;
            gameCenter.LoadingProgressBarController = bar;
        }

        private static void GameHallLoader()
        {
            var root = Node("UI Root (2D)", tag: "UIRoot");
            LoadingBar(root);
            root.AddComponent<LoadGameHall>();
        }
    }
}
