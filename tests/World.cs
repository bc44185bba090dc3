using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh world for one test: the game server's stand-in in-process on a free port, a new
    /// data folder, and the game started as the Player starts it. Tests click and type through
    /// the Player's Host and read its screen and the server's log.
    /// </summary>
    public sealed class World : IDisposable
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly WebApplication _server;

        public World(string dataPath = null, bool start = true)
        {
            _server = GameServer.StandInServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
            _server.StartAsync().GetAwaiter().GetResult();
            Base = _server.Urls.First();
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "poker-test-" + Guid.NewGuid().ToString("N"));
            EngineLoop.Reset();
            Application.persistentDataPath = DataPath;
            if (start) Player.Program.Start(ConfigUrl);
        }

        public string Base { get; }

        public string DataPath { get; }

        public string ConfigUrl => Base + "/gameapi/api/Domain/GetDomainConfig";

        public List<string> Screen => Player.Host.Screen();

        /// <summary>Runs frames until the condition holds; fails with the screen after the timeout.</summary>
        public void Until(Func<bool> condition, float seconds = 10)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > until) Assert.Fail("Timed out; the screen shows:\n" + string.Join("\n", Screen));
                EngineLoop.Run(0);
            }
        }

        /// <summary>Runs frames until a screen line contains the text; that line.</summary>
        public string Shows(string text, float seconds = 10)
        {
            string line = null;
            Until(() => (line = Screen.FirstOrDefault(l => l.Contains(text))) != null, seconds);
            return line;
        }

        /// <summary>Logs in by email as the README's example does (the answer decides the outcome).</summary>
        public World LogIn(string password = "secret1")
        {
            Shows("Login/BtnLoginMail");
            Click("BtnLoginMail");
            Type("InputAccountName", "tester01");
            Type("InputPassword", password);
            Click("BtnLogin");
            return this;
        }

        public void Click(string name) => Player.Host.Click(name);

        public void Type(string name, string text) => Player.Host.Type(name, text);

        public void Set(string name, string value) => Player.Host.Set(name, value);

        public JArray Log() => JArray.Parse(Http.GetStringAsync(Base + "/standin/log").Result);

        /// <summary>The server's log entries of one route path (requests) or hub method (calls).</summary>
        public List<JObject> Requests(string pathOrMethod)
            => Log().OfType<JObject>().Where(e => (string)e["path"] == pathOrMethod || (string)e["method"] == pathOrMethod && (string)e["kind"] == "hub").ToList();

        public void Answer(string route, object body) => Post("/standin/answer", new { route, body });

        public void Push(string hub, string method, params object[] args) => Post("/standin/push", new { hub, method, args });

        /// <summary>Cuts the hub's connections, the hub out of reach for seconds (see the server's /standin/drop).</summary>
        public void Drop(string hub, double seconds, bool reconnect = true) => Post("/standin/drop", new { hub, seconds, reconnect });

        private void Post(string path, object body)
        {
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            Http.PostAsync(Base + path, content).Result.EnsureSuccessStatusCode();
        }

        public void Dispose()
        {
            // The game quits first, as it does when closed, so its hub links end before the server.
            EngineLoop.Quit();
            var thrown = EngineLoop.Exceptions.ToList();
            EngineLoop.Reset();
            _server.StopAsync().GetAwaiter().GetResult();
            // Game code that threw during the job fails the test, though the loop went on.
            Assert.False(thrown.Any(), "Game code threw:\n" + string.Join("\n", thrown));
        }
    }
}
