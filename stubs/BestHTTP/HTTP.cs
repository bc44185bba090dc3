// Replacement for BestHTTP's HTTP client (outside code): HTTPRequest, HTTPResponse and Cookie
// over HttpClient. Cookies go only on the requests that carry them (no cookie jar), and every
// callback reaches the game on the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using BestHTTP.Cookies;
using UnityEngine;

namespace BestHTTP
{
    /// <summary>
    /// This stub has only GET and POST, while BestHTTP's enum also has Head, Put, Delete and Patch.
    /// </summary>
    public enum HTTPMethods
    {
        Get,
        Post,
    }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest
    {
        private static readonly HttpClient _http = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = true })
        {
            Timeout = TimeSpan.FromSeconds(60),
        };

        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public Uri Uri { get; }
        public HTTPMethods MethodType { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public Exception Exception { get; private set; }
        public List<Cookie> Cookies { get; set; } = new List<Cookie>();

        public void AddField(string fieldName, string value) => _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));

        public HTTPRequest Send()
        {
            var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
            if (MethodType == HTTPMethods.Post || _fields.Count > 0)
            {
                message.Content = new FormUrlEncodedContent(_fields);
            }
            var cookies = Cookies.Where(c => c != null && !string.IsNullOrEmpty(c.Name)).ToList();
            if (cookies.Count > 0)
            {
                message.Headers.TryAddWithoutValidation("Cookie", string.Join("; ", cookies.Select(c => c.Name + "=" + c.Value)));
            }
            _http.SendAsync(message).ContinueWith(task =>
            {
                HTTPResponse response = null;
                Exception failure = null;
                try
                {
                    var r = task.Result;
                    response = new HTTPResponse(r, r.Content.ReadAsByteArrayAsync().Result);
                }
                catch (Exception e)
                {
                    failure = e is AggregateException ae && ae.InnerException != null ? ae.InnerException : e;
                }
                EngineLoop.Post(() =>
                {
                    Exception = failure;
                    Callback?.Invoke(this, response);
                });
            });
            return this;
        }
    }

    /// <summary>
    /// This stub keeps only the body and the cookies from Set-Cookie. There is no StatusCode,
    /// IsSuccess or Headers as BestHTTP's response has, so an error status comes as an ordinary
    /// response with its body.
    /// </summary>
    public class HTTPResponse
    {
        internal HTTPResponse(HttpResponseMessage message, byte[] data)
        {
            Data = data;
            if (message.Headers.TryGetValues("Set-Cookie", out var setCookies))
            {
                Cookies = setCookies.Select(Cookie.Parse).Where(c => c != null).ToList();
            }
        }

        public byte[] Data { get; }
        public string DataAsText => Data == null ? null : Encoding.UTF8.GetString(Data);
        public List<Cookie> Cookies { get; } = new List<Cookie>();
    }
}

namespace BestHTTP.Cookies
{
    public class Cookie
    {
        public Cookie(string name, string value) : this(name, value, "/") { }

        public Cookie(string name, string value, string path)
        {
            Name = name;
            Value = value;
            Path = path;
        }

        public string Name { get; set; }
        public string Value { get; set; }
        public string Domain { get; set; }
        public string Path { get; set; }

        /// <summary>Reads one Set-Cookie header value ("name=value; Path=/; Domain=...").</summary>
        internal static Cookie Parse(string header)
        {
            // This stub reads only Domain and Path. Expires, Max-Age, Secure and HttpOnly, which
            // BestHTTP's Cookie keeps, are dropped here.
            var parts = header.Split(';');
            var pair = parts[0].Split(new[] { '=' }, 2);
            if (pair.Length < 2) return null;
            var cookie = new Cookie(pair[0].Trim(), pair[1].Trim());
            foreach (var attribute in parts.Skip(1))
            {
                var kv = attribute.Split(new[] { '=' }, 2);
                var key = kv[0].Trim().ToLowerInvariant();
                if (key == "domain" && kv.Length == 2) cookie.Domain = kv[1].Trim();
                if (key == "path" && kv.Length == 2) cookie.Path = kv[1].Trim();
            }
            return cookie;
        }

        public override string ToString() => Name + "=" + Value;
    }
}
