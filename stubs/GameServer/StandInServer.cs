// Stand-in for the game's server (a plain stand-in: it plays no poker). Every HTTP route the
// game calls answers the plain answer of answers.json, where {base} stands for the server's own
// address and {host} for it without the scheme; login answers also set the login cookie. The
// game's hubs end here: each call is recorded, and a call that answers.json lists sends its
// events back to the caller. Control routes, for runs and tests:
//   GET  /standin/log     the requests and hub calls received so far, oldest first
//   POST /standin/answer  {"route": "POST /path", "body": ...}: that route answers body from now on;
//                         {"route": "/s1/GameHub PlayNow", "body": [events]}: that hub call answers them
//   POST /standin/push    {"hub": "/p1/GameHub", "method": "...", "args": [...]}: an event to every
//                         connection of that hub
//   POST /standin/drop    {"hub": "/p1/GameHub", "seconds": 3}: every connection of that hub is
//                         cut, as a lost network does, and the hub is out of reach that long; with
//                         "reconnect": false it refuses the next connection and tells the client not
//                         to try again
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class StandInServer
    {
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.Services.AddSignalR();
            var state = new State(JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "answers.json"))));
            builder.Services.AddSingleton(state);
            var app = builder.Build();
            app.UseWebSockets();
            app.Use(async (context, next) =>
            {
                if (state.IsDown(context.Request.Path.Value)) context.Response.StatusCode = 503;
                else await next();
            });

            app.MapGet("/standin/log", () => Results.Text(state.Log(), "application/json"));
            app.MapPost("/standin/answer", async (HttpContext context) =>
            {
                var request = await Body(context);
                state.SetAnswer((string)request["route"], request["body"]);
                return Results.Text("{}", "application/json");
            });
            app.MapPost("/standin/push", async (HttpContext context, IHubContext<GameHub> hub) =>
            {
                var request = await Body(context);
                var args = request["args"] as JArray ?? new JArray();
                await hub.Clients.Group((string)request["hub"]).SendAsync("Event", (string)request["method"], args.ToString(Formatting.None));
                return Results.Text("{}", "application/json");
            });
            app.MapPost("/standin/drop", async (HttpContext context) =>
            {
                var request = await Body(context);
                state.Drop((string)request["hub"], (double?)request["seconds"] ?? 0, (bool?)request["reconnect"] ?? true);
                return Results.Text("{}", "application/json");
            });
            foreach (var path in state.HubPaths) app.MapHub<GameHub>(path);
            app.MapFallback("{**path}", context => Answer(context, state));
            return app;
        }

        private static async Task<JObject> Body(HttpContext context)
        {
            using var reader = new StreamReader(context.Request.Body);
            return JObject.Parse(await reader.ReadToEndAsync());
        }

        /// <summary>The plain answer of the route; a route with none answers 404 with no body.</summary>
        private static async Task Answer(HttpContext context, State state)
        {
            var request = context.Request;
            var form = new JObject();
            if (request.HasFormContentType)
            {
                foreach (var field in await request.ReadFormAsync()) form[field.Key] = field.Value.ToString();
            }
            var route = request.Method + " " + request.Path.Value;
            var cookie = request.Cookies[state.CookieName];
            state.Record(new JObject
            {
                ["kind"] = "http",
                ["method"] = request.Method,
                ["path"] = request.Path.Value,
                ["query"] = request.QueryString.Value,
                ["form"] = form,
                ["cookie"] = cookie,
            });
            var body = state.AnswerOf(route);
            if (body == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            if (state.IsLogin(route) && body["c"] != null && (int)body["c"] >= 0)
            {
                context.Response.Cookies.Append(state.CookieName, state.OpenSession(body["d"] as JObject), new CookieOptions { Path = "/" });
            }
            var text = body.ToString(Formatting.None)
                .Replace("{base}", request.Scheme + "://" + request.Host.Value)
                .Replace("{host}", request.Host.Value);
            context.Response.ContentType = "application/json";
            await context.Response.WriteAsync(text);
        }
    }

    /// <summary>The answers, the log and the logged-in sessions.</summary>
    public class State
    {
        private readonly JObject _answers;
        private readonly JArray _log = new JArray();
        private readonly Dictionary<string, JObject> _sessions = new Dictionary<string, JObject>();
        private readonly Dictionary<string, (string hub, HubCallerContext context)> _connections = new Dictionary<string, (string, HubCallerContext)>();
        private readonly HashSet<string> _refused = new HashSet<string>();
        private readonly Dictionary<string, DateTime> _downUntil = new Dictionary<string, DateTime>();

        public State(JObject answers)
        {
            _answers = answers;
        }

        public string CookieName => (string)_answers["cookie"];

        public IEnumerable<string> HubPaths => ((JObject)_answers["hubs"]).Properties().Select(p => p.Name);

        public bool IsLogin(string route) => _answers["login"].Values<string>().Contains(route);

        public JToken AnswerOf(string route)
        {
            lock (_answers) return _answers["routes"][route]?.DeepClone();
        }

        /// <summary>A route ("GET /path") answers body from now on; a hub call ("/s1/GameHub PlayNow")
        /// answers the events of body.</summary>
        public void SetAnswer(string route, JToken body)
        {
            var hubCall = route.Split(' ');
            lock (_answers)
            {
                if (_answers["hubs"][hubCall[0]] is JObject hub) hub[hubCall[1]] = body;
                else _answers["routes"][route] = body;
            }
        }

        public void Record(JObject entry)
        {
            lock (_log) _log.Add(entry);
        }

        public string Log()
        {
            lock (_log) return _log.ToString(Formatting.None);
        }

        public string OpenSession(JObject account)
        {
            var token = Guid.NewGuid().ToString("N");
            lock (_sessions) _sessions[token] = account ?? new JObject();
            return token;
        }

        public JObject Account(string token)
        {
            lock (_sessions) return token != null && _sessions.TryGetValue(token, out var account) ? account : new JObject();
        }

        /// <summary>Remembers an open hub connection; false (and forgotten) when the hub refuses it.</summary>
        public bool Connect(string hub, HubCallerContext context)
        {
            lock (_connections)
            {
                if (_refused.Remove(hub)) return false;
                _connections[context.ConnectionId] = (hub, context);
                return true;
            }
        }

        /// <summary>True for a request to a hub that is out of reach.</summary>
        public bool IsDown(string path)
        {
            lock (_connections) return _downUntil.Any(d => path.StartsWith(d.Key) && DateTime.UtcNow < d.Value);
        }

        public void Disconnect(HubCallerContext context)
        {
            lock (_connections) _connections.Remove(context.ConnectionId);
        }

        /// <summary>Cuts every connection of the hub, which is then out of reach for seconds; without
        /// reconnect the hub refuses the next connection.</summary>
        public void Drop(string hub, double seconds, bool reconnect)
        {
            lock (_connections)
            {
                if (!reconnect) _refused.Add(hub);
                _downUntil[hub] = DateTime.UtcNow.AddSeconds(seconds);
                foreach (var (path, context) in _connections.Values.Where(c => c.hub == hub).ToList()) context.GetHttpContext().Abort();
            }
        }

        /// <summary>The events a hub call answers, with "{account.X}" and "{argN}" filled in.</summary>
        public IEnumerable<(string method, string args)> EventsOf(string hub, string method, JArray args, JObject account)
        {
            JArray listed;
            lock (_answers) listed = (JArray)(_answers["hubs"][hub]?[method] as JArray ?? new JArray()).DeepClone();
            foreach (var ev in listed)
            {
                var text = ev["args"].ToString(Formatting.None);
                text = Regex.Replace(text, "\"\\{account\\.(\\w+)\\}\"", m => (account[m.Groups[1].Value] ?? JValue.CreateNull()).ToString(Formatting.None));
                text = Regex.Replace(text, "\"\\{arg(\\d+)\\}\"", m => (args.ElementAtOrDefault(int.Parse(m.Groups[1].Value)) ?? JValue.CreateNull()).ToString(Formatting.None));
                yield return ((string)ev["method"], text);
            }
        }
    }

    /// <summary>The game's hubs (GameHub and chatHub): one envelope each way.</summary>
    public class GameHub : Hub
    {
        private readonly State _state;

        public GameHub(State state)
        {
            _state = state;
        }

        private string Path => Context.GetHttpContext().Request.Path.Value.Replace("/negotiate", string.Empty);

        private string Cookie => Context.GetHttpContext().Request.Cookies[_state.CookieName];

        /// <summary>A refused connection throws here, which tells the client not to reconnect.</summary>
        public override Task OnConnectedAsync()
        {
            if (!_state.Connect(Path, Context)) throw new HubException("refused");
            return Groups.AddToGroupAsync(Context.ConnectionId, Path);
        }

        public override Task OnDisconnectedAsync(Exception exception)
        {
            _state.Disconnect(Context);
            return Task.CompletedTask;
        }

        /// <summary>Records the call and sends back the events answers.json lists for it.</summary>
        public async Task<string> Call(string method, string argsJson)
        {
            var args = JArray.Parse(argsJson ?? "[]");
            _state.Record(new JObject
            {
                ["kind"] = "hub",
                ["hub"] = Path,
                ["method"] = method,
                ["args"] = args,
                ["cookie"] = Cookie,
            });
            foreach (var (name, eventArgs) in _state.EventsOf(Path, method, args, _state.Account(Cookie)))
            {
                await Clients.Caller.SendAsync("Event", name, eventArgs);
            }
            return "null";
        }
    }
}
