// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in service: a plain stand-in. FB.Init
// initialises; the login dialog grants a made-up local user (an access token and a user id);
// the graph picture is a blank texture. Callbacks come on the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface IAppRequestResult : IResult { }

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public class AccessToken
    {
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
    }

    internal class Result : ILoginResult, IAccessTokenRefreshResult, IGraphResult, IAppRequestResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public AccessToken AccessToken { get; set; }
        public Texture2D Texture { get; set; }
    }

    public static class FB
    {
        private static AccessToken _token;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => _token != null;

        /// <summary>
        /// This is a fixed value, whereas the SDK reads the app id from the project's Facebook
        /// settings.
        /// </summary>
        public static string AppId => "stand-in-app";

        /// <summary>
        /// This stub takes no callbacks and sets IsInitialized at once; the SDK's Init is
        /// asynchronous and reports through its onInitComplete callback.
        /// </summary>
        public static void Init() => IsInitialized = true;

        /// <summary>The dialog grants a made-up local user: a fresh token, a user id of this device.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            _token = new AccessToken
            {
                TokenString = Guid.NewGuid().ToString("N"),
                UserId = SystemInfo.deviceUniqueIdentifier.Substring(0, 15),
            };
            var raw = JsonConvert.SerializeObject(new { access_token = _token.TokenString, user_id = _token.UserId });
            var result = new Result { RawResult = raw, AccessToken = _token };
            EngineLoop.Post(() => callback?.Invoke(result));
        }

        public static void LogOut() => _token = null;

        /// <summary>
        /// Every argument is ignored and no dialog shows; the callback always gets an empty result
        /// with no error.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            EngineLoop.Post(() => callback?.Invoke(new Result { RawResult = "{}" }));
        }

        /// <summary>A graph call answers a blank picture.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            var result = new Result { RawResult = "{}", Texture = new Texture2D(70, 70) };
            EngineLoop.Post(() => callback?.Invoke(result));
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
            {
                var result = _token == null
                    ? new Result { Error = "Not logged in", RawResult = "{}" }
                    : new Result { RawResult = "{}", AccessToken = _token };
                EngineLoop.Post(() => callback?.Invoke(result));
            }
        }
    }
}
