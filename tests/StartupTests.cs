using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    public class StartupTests
    {
        /// <summary>
        /// The start: config, manifest and the three bundles come from the server, the loading
        /// screen goes at 100% and the lobby shows its login panel with the header hidden;
        /// started again (as a new process) with the server gone, the saved config and manifest
        /// and the cached bundles still give the lobby.
        /// </summary>
        [Fact]
        public void StartsIntoTheLobbyAndAgainWithTheServerGone()
        {
            string data, configUrl;
            using (var world = new World(start: false))
            {
                data = world.DataPath;
                configUrl = world.ConfigUrl;
                var screen = RunPlayer(configUrl, data);
                Assert.Contains(screen, l => l.EndsWith("Container/Login/BtnLoginMail: (button)"));
                Assert.Contains(screen, l => l.EndsWith("Container/Login/BtnLoginGuess: (button)"));
                Assert.Contains(screen, l => l.EndsWith("Container/Login/BtnLoginFacebook: (button)"));
                Assert.DoesNotContain(screen, l => l.Contains("PrebHeader"));
                Assert.DoesNotContain(screen, l => l.StartsWith("PreloadAsset/"));
                var paths = world.Log().Select(e => (string)e["path"]).ToList();
                Assert.Contains("/appasset/PokerPortal/1.0.0./Android/CRCOutput.json", paths);
                foreach (var bundle in new[] { "lobby", "common", "shop" }) Assert.Contains("/appasset/PokerPortal/1.0.0./Android/" + bundle, paths);
            }
            var offline = RunPlayer(configUrl, data);
            Assert.Contains(offline, l => l.EndsWith("Container/Login/BtnLoginMail: (button)"));
        }

        /// <summary>A version shorter than six characters names the bundle folder whole.</summary>
        [Fact]
        public void AShortVersionNamesTheBundleFolderWhole()
        {
            using var world = new World();
            UnityEngine.Application.version = "1.0.0";
            world.Until(() => world.Log().Any(e => (string)e["path"] == "/appasset/PokerPortal/1.0.0/Android/CRCOutput.json"));
        }

        /// <summary>
        /// A click whose handler throws (the gem wheel's spin after logging out) is logged and
        /// answered as an error, and the game goes on.
        /// </summary>
        [Fact]
        public void AHandlerThatThrowsIsReportedAndThePlayerGoesOn()
        {
            using var world = new World().LogIn();
            world.Shows("TxtName: tester01");
            world.Click("BtnLuckyWheel");
            UnityEngine.EngineLoop.Run(0.1f);
            world.Click("BtnSetting");
            world.Click("BtnLogout");
            world.Shows("Login/BtnLoginMail");
            Assert.StartsWith("error: ", Player.Host.Run("click LuckyWheel(Clone)/BtnSpin").Single());
            Assert.IsType<System.NullReferenceException>(Assert.Single(UnityEngine.EngineLoop.Exceptions));
            UnityEngine.EngineLoop.Exceptions.Clear();
            Assert.Equal("ok", Player.Host.Run("click BtnLoginMail").Single());
        }

        /// <summary>
        /// Runs the Player as a user does, with its data under dataPath, until its screen shows
        /// the lobby's login panel (at most 30 s); what the screen showed last.
        /// </summary>
        private static string[] RunPlayer(string configUrl, string dataPath)
        {
            var start = new ProcessStartInfo("dotnet", "Player.dll " + configUrl)
            {
                WorkingDirectory = Path.GetDirectoryName(typeof(Player.Host).Assembly.Location),
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.Environment["XDG_DATA_HOME"] = dataPath;
            using var player = Process.Start(start);
            player.ErrorDataReceived += (s, e) => { };
            player.BeginErrorReadLine();
            var screen = new List<string>();
            for (var i = 0; i < 30 && !screen.Any(l => l.Contains("BtnLoginMail")); i++)
            {
                // "wait 0" answers "ok" once the screen's lines are out.
                player.StandardInput.WriteLine("wait 1");
                player.StandardInput.WriteLine("screen");
                player.StandardInput.WriteLine("wait 0");
                Assert.Equal("ok", player.StandardOutput.ReadLine());
                screen.Clear();
                for (var line = player.StandardOutput.ReadLine(); line != "ok"; line = player.StandardOutput.ReadLine()) screen.Add(line);
            }
            player.StandardInput.WriteLine("quit");
            player.WaitForExit();
            return screen.ToArray();
        }
    }
}
