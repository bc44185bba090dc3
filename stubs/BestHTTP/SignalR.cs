// Replacement for BestHTTP's SignalR client (outside code): Connection, Hub and the messages,
// handing on to Microsoft.AspNetCore.SignalR.Client. Each hub gets its own hub connection at
// "<connection url>/<hub name>", carrying the connection's cookies. Inside that connection one
// envelope travels each way: the client invokes "Call"(method, JSON arguments) and gets the JSON
// result; the server sends "Event"(method, JSON arguments). Every callback reaches the game on
// the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BestHTTP.Cookies;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Messages;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace BestHTTP.SignalR
{
    /// <summary>
    /// Unlike BestHTTP, whose states also include Authenticating and Negotiating, this stub has no
    /// such states and Open goes straight from Initial to Connecting.
    /// </summary>
    public enum ConnectionStates
    {
        Initial,
        Connecting,
        Connected,
        Reconnecting,
        Closed,
    }

    public delegate void OnConnectedDelegate(Connection connection);

    public delegate void OnClosedDelegate(Connection connection);

    public delegate void OnErrorDelegate(Connection connection, string error);

    public class Connection
    {
        public Connection(Uri serverUri, params Hub[] hubs)
        {
            Uri = serverUri;
            Hubs = hubs;
            foreach (var hub in hubs) hub.Connection = this;
        }

        public Uri Uri { get; }
        public Hub[] Hubs { get; }
        public ConnectionStates State { get; private set; } = ConnectionStates.Initial;
        public List<Cookie> Cookies { get; } = new List<Cookie>();

        public event OnConnectedDelegate OnConnected;
        public event OnClosedDelegate OnClosed;
        public event OnErrorDelegate OnError;
        public event OnConnectedDelegate OnReconnecting;
        public event OnConnectedDelegate OnReconnected;

        public void Open()
        {
            if (State != ConnectionStates.Initial && State != ConnectionStates.Closed) return;
            State = ConnectionStates.Connecting;
            var links = new List<HubConnection>();
            var cookie = string.Join("; ", Cookies.Where(c => c != null && !string.IsNullOrEmpty(c.Name)).Select(c => c.Name + "=" + c.Value));
            foreach (var hub in Hubs)
            {
                var link = new HubConnectionBuilder()
                    .WithUrl(Uri.ToString().TrimEnd('/') + "/" + hub.Name, options =>
                    {
                        if (cookie.Length > 0) options.Headers["Cookie"] = cookie;
                    })
                    .WithAutomaticReconnect()
                    .Build();
                link.On<string, string>("Event", (method, args) => EngineLoop.Post(() => hub.Receive(method, JArray.Parse(args ?? "[]"))));
                link.Reconnecting += _ => Tell(ConnectionStates.Reconnecting, () => OnReconnecting?.Invoke(this));
                link.Reconnected += _ => Tell(ConnectionStates.Connected, () => OnReconnected?.Invoke(this));
                link.Closed += error => Tell(ConnectionStates.Closed, () => OnClosed?.Invoke(this));
                hub.Link = link;
                links.Add(link);
            }
            Task.WhenAll(links.Select(l => l.StartAsync())).ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    var message = task.Exception?.GetBaseException().Message;
                    foreach (var l in links) _ = l.DisposeAsync();
                    Tell(ConnectionStates.Closed, () =>
                    {
                        OnError?.Invoke(this, message);
                        OnClosed?.Invoke(this);
                    });
                }
                else
                {
                    Tell(ConnectionStates.Connected, () => OnConnected?.Invoke(this));
                }
            });
        }

        private Task Tell(ConnectionStates state, Action callback)
        {
            EngineLoop.Post(() =>
            {
                // Nothing more is told of a closed connection (Close itself tells OnClosed).
                if (State == ConnectionStates.Closed) return;
                State = state;
                callback();
            });
            return Task.CompletedTask;
        }

        public void Close()
        {
            if (State == ConnectionStates.Closed || State == ConnectionStates.Initial)
            {
                State = ConnectionStates.Closed;
                return;
            }
            State = ConnectionStates.Closed;
            // Calls made before the close still go out, as on the real socket: each hub's link
            // closes once its last call is answered (calls on one link are sent in order).
            foreach (var hub in Hubs)
            {
                var link = hub.Link;
                hub.LastCall.ContinueWith(_ => link.DisposeAsync());
            }
            OnClosed?.Invoke(this);
        }
    }
}

namespace BestHTTP.SignalR.Messages
{
    public interface IServerMessage { }

    public struct ClientMessage
    {
        public readonly Hub Hub;
        public readonly string Method;
        public readonly object[] Args;
        public readonly ulong CallIdx;

        public ClientMessage(Hub hub, string method, object[] args, ulong callIdx)
        {
            Hub = hub;
            Method = method;
            Args = args;
            CallIdx = callIdx;
        }
    }

    public class MethodCallMessage : IServerMessage
    {
        public string Hub { get; internal set; }
        public string Method { get; internal set; }
        public object[] Arguments { get; internal set; }
    }

    public class ResultMessage : IServerMessage
    {
        public ulong InvocationId { get; internal set; }
        public object ReturnValue { get; internal set; }
    }

    public class FailureMessage : IServerMessage
    {
        public ulong InvocationId { get; internal set; }
        public string ErrorMessage { get; internal set; }
    }
}

namespace BestHTTP.SignalR.Hubs
{
    public delegate void OnMethodCallCallbackDelegate(Hub hub, MethodCallMessage methodCall);

    public delegate void OnMethodResultDelegate(Hub hub, ClientMessage originalMessage, ResultMessage result);

    public delegate void OnMethodFailedDelegate(Hub hub, ClientMessage originalMessage, FailureMessage error);

    public class Hub
    {
        private readonly Dictionary<string, OnMethodCallCallbackDelegate> _handlers = new Dictionary<string, OnMethodCallCallbackDelegate>();
        private ulong _callIdx;

        public Hub(string name) { Name = name; }

        public string Name { get; }
        public Connection Connection { get; internal set; }
        internal HubConnection Link { get; set; }
        internal Task LastCall { get; private set; } = Task.CompletedTask;

        public void On(string method, OnMethodCallCallbackDelegate callback) => _handlers[method] = callback;

        public void Off(string method) => _handlers.Remove(method);

        internal void Receive(string method, JArray args)
        {
            if (!_handlers.TryGetValue(method, out var handler)) return;
            handler(this, new MethodCallMessage { Hub = Name, Method = method, Arguments = args.Cast<object>().ToArray() });
        }

        /// <summary>False (and nothing sent) while the connection is not open.</summary>
        public bool Call(string method, OnMethodResultDelegate onResult, OnMethodFailedDelegate onResultError, params object[] args)
        {
            var link = Link;
            if (link == null || Connection == null || Connection.State != ConnectionStates.Connected) return false;
            var message = new ClientMessage(this, method, args, ++_callIdx);
            var call = link.InvokeAsync<string>("Call", method, JsonConvert.SerializeObject(args));
            LastCall = call;
            call.ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    var error = new FailureMessage { InvocationId = message.CallIdx, ErrorMessage = task.Exception?.GetBaseException().Message };
                    EngineLoop.Post(() => onResultError?.Invoke(this, message, error));
                }
                else
                {
                    var value = task.Result == null ? null : JToken.Parse(task.Result);
                    var result = new ResultMessage { InvocationId = message.CallIdx, ReturnValue = value };
                    EngineLoop.Post(() => onResult?.Invoke(this, message, result));
                }
            });
            return true;
        }
    }
}
