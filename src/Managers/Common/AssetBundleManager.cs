using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Managers.Common
{
    /// <summary>
    /// Downloads asset bundles (from the cache when the hash is cached) and keeps the loaded ones
    /// by URL. Bundles live under AssetBundleUrl + Platform + "/", game bundles under UrlGame().
    /// </summary>
    public static class AssetBundleManager
    {
        private static readonly Dictionary<string, WWW> _downloading = new Dictionary<string, WWW>();
        private static readonly Dictionary<string, UnityEngine.AssetBundle> _loaded = new Dictionary<string, UnityEngine.AssetBundle>();

        /// <summary>
        /// The folder of this platform's bundles.
        /// </summary>
        public static string Platform
        {
            get { return Application.platform == RuntimePlatform.IPhonePlayer ? "iOS" : "Android"; }
        }

        /// <summary>
        /// The folder of the game bundles, below the platform folder.
        /// </summary>
        public static string UrlGame()
        {
            return Platform + "/game/";
        }

        /// <summary>
        /// The download in flight for this URL, or null.
        /// </summary>
        public static WWW GetWWW(string url)
        {
            WWW www;
            return _downloading.TryGetValue(url, out www) ? www : null;
        }

        /// <summary>
        /// The loaded bundle of this URL, or null.
        /// </summary>
        public static UnityEngine.AssetBundle GetAssetBundle(string url)
        {
            UnityEngine.AssetBundle bundle;
            return _loaded.TryGetValue(url, out bundle) ? bundle : null;
        }

        /// <summary>
        /// Loads the bundle of url, reporting progress (0..1) while it downloads; done or fail get
        /// the url. A bundle already loaded is reused at once. Every callback may be null.
        /// </summary>
        public static IEnumerator DownloadAssetBundle(string url, Hash128 hash, Action<float> progress, Action<string> done,
            Action<string> fail)
        {
            if (_loaded.ContainsKey(url))
            {
                if (done != null) done(url);
                yield break;
            }

            var www = WWW.LoadFromCacheOrDownload(url, hash);
            _downloading[url] = www;
            while (!www.isDone)
            {
                if (progress != null) progress(www.progress);
                yield return null;
            }
            _downloading.Remove(url);

            var bundle = www.error == null ? www.assetBundle : null;
            if (bundle == null)
            {
                Debug.LogError(string.Format("{0} : {1}", www.error, url));
                if (fail != null) fail(url);
                yield break;
            }

            _loaded[url] = bundle;
            if (progress != null) progress(1f);
            if (done != null) done(url);
        }

        /// <summary>
        /// Unloads the game bundle of that name, with the assets made from it.
        /// </summary>
        public static void UnloadGame(string gameName)
        {
            foreach (var url in _loaded.Keys.Where(x => x.EndsWith(UrlGame() + gameName)).ToList())
            {
                _loaded[url].Unload(true);
                _loaded.Remove(url);
            }
        }
    }
}
