/*
 * Declares the HTTP client contract: GET, GETS, POST and POSTS requests, each with an isUseCookie
 * flag and outcome callbacks. It also exposes an AuthenCookie property and a SetCookie method that
 * takes an HTTPResponse.
 */
using System;
using System.Collections;
using BestHTTP;
using BestHTTP.Cookies;

namespace Assets.Scripts.Connection.Common
{
    public interface IConnector
    {
        Cookie AuthenCookie { get; set; }

        void SetCookie(HTTPResponse response);

        void GET(string url, bool isUseCookie, Action<HTTPResponse> callbackOk = null, Action callbackFail = null);

        void GETS(string url, bool isUseCookie, Action<HTTPResponse> callbackOk = null, Action callbackFail = null);

        /// <summary>
        /// The data Hashtable carries the request fields; both callbacks default to null, so
        /// callers may omit them.
        /// </summary>
        void POST(string url, Hashtable data, bool isUseCookie, Action<HTTPResponse> callbackOk = null, Action callbackFail = null);

        void POSTS(string url, Hashtable data, bool isUseCookie, Action<HTTPResponse> callbackOk = null, Action callbackFail = null);
    }
}
