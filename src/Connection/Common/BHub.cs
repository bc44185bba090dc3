using System;
using System.Collections.Generic;
using BestHTTP.Cookies;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Messages;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Assets.Scripts.Connection.Common
{
    /// <summary>
    /// One SignalR hub link. Init opens it at the scheme of GameManager.GameConfigUrl plus the
    /// hub address (which has no scheme); connection events reach the listener's virtual
    /// methods. On keeps one handler per event name and argument count, a later On replacing an
    /// earlier one; Call does nothing while the link is not open.
    /// </summary>
    public class BHub : MonoBehaviour
    {
        private readonly Dictionary<string, Dictionary<int, Action<object[]>>> _handlers =
            new Dictionary<string, Dictionary<int, Action<object[]>>>();

        private BestHTTP.SignalR.Connection _connection;
        private Hub _hub;
        private BHub _listener;

        protected BHub(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public bool IsInit { get; private set; }

        #region Connection

        public virtual void Init()
        {
        }

        /// <summary>
        /// Opens the link to hub name at url, carrying the login cookie; the listener hears
        /// InitDone once it is open, and every later change of the link.
        /// </summary>
        public void Init(string name, string url, Cookie cookie, BHub listener)
        {
            Reset();
            _listener = listener;
            var scheme = new Uri(GameManager.GameConfigUrl).Scheme;
            _hub = new Hub(name);
            foreach (var method in _handlers.Keys) _hub.On(method, Dispatch);
            var connection = new BestHTTP.SignalR.Connection(new Uri(scheme + "://" + url), _hub);
            if (cookie != null && !string.IsNullOrEmpty(cookie.Name)) connection.Cookies.Add(cookie);
            connection.OnConnected += c => { if (c == _connection) _listener.InitDone(); };
            connection.OnClosed += c =>
            {
                if (c != _connection) return;
                _connection = null;
                _listener.OnClosed();
            };
            connection.OnReconnecting += c => { if (c == _connection) _listener.OnReconnecting(); };
            connection.OnReconnected += c => { if (c == _connection) _listener.OnReconnected(); };
            connection.OnError += (c, error) =>
            {
                if (c == _connection) _listener.OnMessageServer(new MessageObj { Code = -1, Content = error });
            };
            _connection = connection;
            IsInit = true;
            connection.Open();
        }

        public virtual void InitDone()
        {
        }

        public virtual void OnClosed()
        {
            IsInit = false;
        }

        public virtual void OnReconnecting()
        {
        }

        public virtual void OnReconnected()
        {
        }

        public virtual void OnMessageServer(MessageObj messageObj, int timeOut = 3)
        {
            Debug.Log(messageObj.Code + " " + messageObj.Content);
        }

        /// <summary>
        /// Closes and forgets the link, telling no one; does nothing when none was opened.
        /// </summary>
        public void Reset()
        {
            var connection = _connection;
            _connection = null;
            _hub = null;
            IsInit = false;
            if (connection != null) connection.Close();
        }

        #endregion

        #region Events

        public void On(string method, Action callback)
        {
            Register(method, 0, args => callback());
        }

        public void On<T1>(string method, Action<T1> callback)
        {
            Register(method, 1, args => callback(Arg<T1>(args[0])));
        }

        public void On<T1, T2>(string method, Action<T1, T2> callback)
        {
            Register(method, 2, args => callback(Arg<T1>(args[0]), Arg<T2>(args[1])));
        }

        public void On<T1, T2, T3>(string method, Action<T1, T2, T3> callback)
        {
            Register(method, 3, args => callback(Arg<T1>(args[0]), Arg<T2>(args[1]), Arg<T3>(args[2])));
        }

        public void On<T1, T2, T3, T4>(string method, Action<T1, T2, T3, T4> callback)
        {
            Register(method, 4, args => callback(Arg<T1>(args[0]), Arg<T2>(args[1]), Arg<T3>(args[2]), Arg<T4>(args[3])));
        }

        public void On<T1, T2, T3, T4, T5>(string method, Action<T1, T2, T3, T4, T5> callback)
        {
            Register(method, 5, args => callback(Arg<T1>(args[0]), Arg<T2>(args[1]), Arg<T3>(args[2]), Arg<T4>(args[3]), Arg<T5>(args[4])));
        }

        /// <summary>
        /// Drops every handler of the event.
        /// </summary>
        public void Off(string method)
        {
            _handlers.Remove(method);
            if (_hub != null) _hub.Off(method);
        }

        private void Register(string method, int count, Action<object[]> handler)
        {
            Dictionary<int, Action<object[]>> byCount;
            if (!_handlers.TryGetValue(method, out byCount))
            {
                byCount = new Dictionary<int, Action<object[]>>();
                _handlers[method] = byCount;
                if (_hub != null) _hub.On(method, Dispatch);
            }
            byCount[count] = handler;
        }

        private void Dispatch(Hub hub, MethodCallMessage methodCall)
        {
            Dictionary<int, Action<object[]>> byCount;
            Action<object[]> handler;
            var args = methodCall.Arguments ?? new object[0];
            if (_handlers.TryGetValue(methodCall.Method, out byCount) && byCount.TryGetValue(args.Length, out handler))
            {
                handler(args);
            }
        }

        private static T Arg<T>(object arg)
        {
            var token = arg as JToken;
            if (token == null) return arg is T ? (T)arg : JToken.FromObject(arg).ToObject<T>();
            return token.ToObject<T>();
        }

        #endregion

        #region Calls

        public void Call(string method, OnMethodResultDelegate onResult, params object[] args)
        {
            Call(method, onResult, null, args);
        }

        public void Call(string method, OnMethodResultDelegate onResult, OnMethodFailedDelegate onError, params object[] args)
        {
            if (_hub == null) return;
            _hub.Call(method, onResult, onError, args);
        }

        #endregion
    }

    /// <summary>
    /// A message from the server: its code, the values that fill the code's text, and its own
    /// text.
    /// </summary>
    public class MessageObj
    {
        public int Code { get; set; }

        public List<JToken> Prms { get; set; }

        public string Content { get; set; }
    }

    /// <summary>
    /// Turns a hub result back into JSON, for parsing into the caller's model.
    /// </summary>
    public static class DefaultEncoder
    {
        public static string Encode(object obj)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(obj);
        }
    }
}
