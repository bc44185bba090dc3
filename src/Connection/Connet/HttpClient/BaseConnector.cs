using System;
using System.Collections;
using Assets.Scripts.Connection.Common;
using BestHTTP;
using BestHTTP.Cookies;
using UnityEngine;

namespace Assets.Scripts.Connection.Connet.HttpClient
{
    /// <summary>
    /// GET and POST (form fields) over BestHTTP. The login cookie is taken from a response by its
    /// name (AuthenCookieName) and sent on the requests that ask for it. Callbacks run on the
    /// frame loop; the failure callback runs only when the request itself failed.
    /// </summary>
    public class BaseConnector : MonoBehaviour, IConnector
    {
        [HideInInspector]
        public string AuthenCookieName;
        [HideInInspector]
        public string AuthenCookieDomain;
        [HideInInspector]
        public bool IsLogin;

        public Cookie AuthenCookie { get; set; }

        /// <summary>
        /// Keeps the response's login cookie, scoped to AuthenCookieDomain, and marks the client
        /// logged in; a response without it changes nothing.
        /// </summary>
        public void SetCookie(HTTPResponse response)
        {
            if (response == null || response.Cookies == null) return;
            var cookie = response.Cookies.Find(x => x.Name == AuthenCookieName);
            if (cookie == null) return;
            cookie.Domain = AuthenCookieDomain;
            AuthenCookie = cookie;
            IsLogin = true;
        }

        public void GET(string url, bool isUseCookie, Action<HTTPResponse> callbackOk = null, Action callbackFail = null)
        {
            Send(new HTTPRequest(new Uri(url), HTTPMethods.Get, Finished(callbackOk, callbackFail)), isUseCookie);
        }

        public void GETS(string url, bool isUseCookie, Action<HTTPResponse> callbackOk = null, Action callbackFail = null)
        {
            GET(url, isUseCookie, callbackOk, callbackFail);
        }

        public void POST(string url, Hashtable data, bool isUseCookie, Action<HTTPResponse> callbackOk = null, Action callbackFail = null)
        {
            var request = new HTTPRequest(new Uri(url), HTTPMethods.Post, Finished(callbackOk, callbackFail));
            if (data != null)
            {
                foreach (DictionaryEntry field in data)
                {
                    request.AddField(field.Key.ToString(), field.Value == null ? string.Empty : field.Value.ToString());
                }
            }
            Send(request, isUseCookie);
        }

        public void POSTS(string url, Hashtable data, bool isUseCookie, Action<HTTPResponse> callbackOk = null, Action callbackFail = null)
        {
            POST(url, data, isUseCookie, callbackOk, callbackFail);
        }

        private void Send(HTTPRequest request, bool isUseCookie)
        {
            if (isUseCookie && AuthenCookie != null)
            {
                request.Cookies.Add(AuthenCookie);
            }
            request.Send();
        }

        private static OnRequestFinishedDelegate Finished(Action<HTTPResponse> callbackOk, Action callbackFail)
        {
            return (request, response) =>
            {
                if (response == null)
                {
                    Debug.Log("Request failed: " + request.Uri + " " + (request.Exception != null ? request.Exception.Message : string.Empty));
                    if (callbackFail != null) callbackFail();
                    return;
                }
                if (callbackOk != null) callbackOk(response);
            };
        }
    }
}
