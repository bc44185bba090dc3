/*
 * Downloads the lobby, common and shop asset bundles once the game config arrives, then serves
 * sprites, prefabs and files from them. LoadCommonAsset first fetches a manifest of bundle hashes,
 * saving its text in PlayerPrefs as a fallback, and then downloads each bundle in turn through
 * AssetBundleManager, keyed by URL. Per-bundle callbacks count finished bundles and raise
 * OnPreloadAsset with overall progress, or OnPreloadAssetFailed with a message. The loaders
 * rebuild the same URL from a bundle name to look up a bundle that is already downloaded, so they
 * need the download to have finished.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Managers.Common
{
    public class ResourceManager : BDontDestroySingleton<ResourceManager>
    {
        public const string LobbyAssetName = "lobby";
        public const string CommonAssetName = "common";
        public const string ShopAssetName = "shop";

        /// <summary>
        /// PlayerPrefs key that holds the text of the last manifest fetched, used when a later
        /// fetch fails.
        /// </summary>
        public const string CrcCachedName = "CrcCached";

        /// <summary>
        /// Pairs a bundle's download URL with the manifest hash that is passed to
        /// AssetBundleManager for it.
        /// </summary>
        public class AssetBundleModel
        {
            public AssetBundleModel(Hash128 gameAssetHash, string bundleUrl)
            {
                GameAssetHash = gameAssetHash;
                BundleUrl = bundleUrl;
            }

            public Hash128 GameAssetHash { get; set; }

            public string BundleUrl { get; set; }
        }

        /// <summary>
        /// Manifest hashes, looked up by lower-case bundle name; the field is static, so entries
        /// outlive instances and later manifest fetches.
        /// </summary>
        public static Dictionary<string, Hash128> AssetBundleHash128 = new Dictionary<string, Hash128>();

        private readonly List<AssetBundleModel> _assetBundle = new List<AssetBundleModel>();
        private List<string> _assetBundleName;
        /// <summary>
        /// _assetNumber counts bundles still outstanding, _maxAssetNumber the total, and _progress
        /// the share already finished, 1/3 per bundle with three bundles.
        /// </summary>
        private int _assetNumber;
        private int _maxAssetNumber;
        private float _progress = 0;
        private List<Sprite> _avatarSprites;
        private List<Sprite> _emotions;

        public event Action<float> OnPreloadAsset;
        public event Action<string> OnPreloadAssetFailed;

        public List<Sprite> GetListAvatar()
        {
            // Built on the first call and cached, so later calls return the same list object.
            if (_avatarSprites == null)
            {
                _avatarSprites = new List<Sprite>();
                string pathAvatar = "Assets/TmpResources/Common/Avatar/";
                // Needs the common bundle to be downloaded already.
                UnityEngine.AssetBundle assetBundle = LoadAssetBundleByName(ResourceManager.CommonAssetName);

                // Only the count of matching names is used: sprites are then loaded as 0.png,
                // 1.png and so on up to count - 1, so a list index equals the file number only
                // when no number is missing.
                List<string> listAssetNames = new List<string>(assetBundle.GetAllAssetNames()).FindAll(x => x.ToLower().Contains(pathAvatar.ToLower()));

                for (int i = 0; i < listAssetNames.Count; i++)
                {
                    Sprite sprite = assetBundle.LoadAsset<Sprite>($"{pathAvatar}{i}.png");

                    if (sprite)
                    {
                        _avatarSprites.Add(sprite);
                    }
                }
            }

            return _avatarSprites;
        }

        public List<Sprite> GetListEmo()
        {
            if (_emotions == null)
            {
                _emotions = new List<Sprite>();
                string pathEmo = "Assets/TmpResources/Common/ChatInGame/";
                UnityEngine.AssetBundle assetBundle = LoadAssetBundleByName(ResourceManager.CommonAssetName);

                // The folder path is matched without regard to case.
                List<string> listAssetNames = new List<string>(assetBundle.GetAllAssetNames()).FindAll(x => x.ToLower().Contains(pathEmo.ToLower()));
                Debug.Log("emo:" + listAssetNames[0]);
                for (int i = 0; i < listAssetNames.Count; i++)
                {
                    // Each sprite is loaded by the folder path plus the last segment of its listed
                    // name, so any file in the folder counts, unlike the numbered avatars.
                    Sprite sprite = assetBundle.LoadAsset<Sprite>($"{pathEmo}{listAssetNames[i].Split('/').Last()}");
                    if (sprite)
                    {
                        _emotions.Add(sprite);
                    }
                }
                Debug.Log("emoCount:" + _emotions.Count);
            }

            return _emotions;
        }

        public Sprite GetEmo(string emo)
        {
            if (_emotions == null)
            {
                _emotions = GetListEmo();
            }
            try
            {
                // Returns the first sprite whose name contains emo as a substring, so list order
                // decides between names like "smile" and "smile2"; Find gives null when nothing
                // matches.
                return _emotions.Find(x => x.name.Contains(emo));
            }
            catch (ArgumentOutOfRangeException)
            {
                return _emotions[0];
            }
            catch (Exception)
            {
                return new Sprite();
            }
        }

        public Sprite GetAvatar(string avatarId)
        {
            if (_avatarSprites == null)
            {
                _avatarSprites = GetListAvatar();
            }

            try
            {
                // An id like "3.png" becomes 3 and picks _avatarSprites[3]; an id that does not
                // parse, or is out of range, falls back to the first avatar.
                avatarId = avatarId.Replace(".png", string.Empty);

                return _avatarSprites[int.Parse(avatarId)];
            }
            catch (ArgumentOutOfRangeException)
            {
                return _avatarSprites[0];
            }
            catch (Exception)
            {
                return _avatarSprites[0];
            }
        }

        #region Common Asset

        private void OnEnable()
        {
            // Config events start a download only while this object is enabled.
            GameManager.GetConfigSuccess += OnGetConfigSuccess;
        }

        private void OnDisable()
        {
            GameManager.GetConfigSuccess -= OnGetConfigSuccess;
        }

        private void OnGetConfigSuccess()
        {
            StartCoroutine(LoadCommonAsset());
        }

        public void OnConnectFailed(string message = "")
        {
            if (OnPreloadAssetFailed != null)
            {
                OnPreloadAssetFailed(message);
            }
        }

        private IEnumerator LoadCommonAsset()
        {
            yield return DownloadAllManifest();

            _assetBundleName = new List<string>
            {
                LobbyAssetName,
                CommonAssetName,
                ShopAssetName
            };
            _assetNumber = _assetBundleName.Count;
            _maxAssetNumber = _assetNumber;
            // Each config event (a scene load raises it again) starts a fresh list and progress.
            _assetBundle.Clear();
            _progress = 0;

            foreach (var assetName in _assetBundleName)
            {
                // Base URL, platform, then the lower-case name; LoadAssetBundleByName builds the
                // same string to find the bundle later.
                var assetUrl = GameManager.DomainConfig.AssetBundleUrl + AssetBundleManager.Platform + "/" + assetName.ToLower();

                Hash128 hash128;
                // A name missing from the manifest leaves hash128 at its default value.
                AssetBundleHash128.TryGetValue(assetName.ToLower(), out hash128);

                _assetBundle.Add(new AssetBundleModel(hash128, assetUrl));
            }

            // Downloads run one after another, because each nested coroutine is awaited before the
            // next starts.
            foreach (var asset in _assetBundle)
            {
                var www = AssetBundleManager.GetWWW(asset.BundleUrl);
                // If a request for this URL is already in progress, the loop stops and none of the
                // remaining bundles are started.
                if (www != null)
                {
                    Debug.LogError("Asset is downloading, Please check again!");
                    break;
                }
                yield return
                    StartCoroutine(AssetBundleManager.DownloadAssetBundle(asset.BundleUrl, asset.GameAssetHash, UpdateProgress,
                        DownloadAssetDone, DownloadAssetFailed));
            }
        }

        private void DownloadAssetFailed(string url)
        {
            // A failed shop bundle is counted as done so the preload can still complete; any other
            // failure raises the failed event without counting, so that run never reaches the
            // success path.
            if (url.ToLower().EndsWith(ShopAssetName.ToLower()))
            {
                DownloadAssetDone(url);
            }
            else
            {
                if (OnPreloadAssetFailed != null)
                {
                    OnPreloadAssetFailed(
                        "Không thể download asset từ game server. Bạn hãy kiểm tra đường truyền và thử lại!");
                }
            }
        }

        private void DownloadAssetDone(string url)
        {
            // With three bundles, the first completion leaves _assetNumber at 2 and _progress at
            // 1/3.
            _assetNumber--;

            _progress += 1.0f / _maxAssetNumber;

            if (_assetNumber == 0)
            {
                // GameManager is told before listeners receive the final value of 1.
                GameManager.Instance.OnLoadCommonAssetSuccess();

                if (OnPreloadAsset != null)
                {
                    OnPreloadAsset(1);
                }
            }
        }

        private void UpdateProgress(float progress)
        {
            // Once every bundle is counted, further reports are dropped, so no value follows the
            // final 1.
            if (_assetNumber <= 0)
            {
                return;
            }

            if (OnPreloadAsset != null)
            {
                // Maps one bundle's progress into the overall range: with three bundles and one
                // done, 0.5 on the next gives 1/3 + 0.5/3 = 0.5.
                OnPreloadAsset(_progress + progress / _maxAssetNumber);
            }
        }

        private IEnumerator DownloadAllManifest()
        {
            // Requests wait until Unity's cache is ready.
            while (!Caching.ready)
            {
                yield return null;
            }

            // The query value changes with the day of the year, so the manifest URL differs from
            // one day to the next.
            var manifestUrl = GameManager.GameConfig.DomainConfig.AssetBundleUrl + AssetBundleManager.Platform + "/CRCOutput.json?t=" +
                                DateTime.Now.DayOfYear;
            var www = new WWW(manifestUrl);

            yield return www;

            Dictionary<string, string> crcValue;

            if (www.error != null)
            {
                Debug.LogError(string.Format("{0} : {1}", www.error, www.url));

                // On a failed request, the last saved manifest is used instead; with none saved,
                // the failure event is raised and the method ends without filling any hashes.
                if (PlayerPrefs.HasKey(CrcCachedName))
                {
                    crcValue =
                        JsonConvert.DeserializeObject<Dictionary<string, string>>(PlayerPrefs.GetString(CrcCachedName));
                }
                else
                {
                    OnConnectFailed(
                        "Có lỗi khi tải dữ liệu từ game server. Bạn hãy kiểm tra đường truyền và thử lại!");
                    www.Dispose();
                    yield break;
                }
            }
            else
            {
                crcValue = JsonConvert.DeserializeObject<Dictionary<string, string>>(www.text);

                PlayerPrefs.SetString(CrcCachedName, www.text);
                PlayerPrefs.Save();
            }

            // Only keys not yet present are added, so a hash already stored keeps its first value
            // even if a newer manifest differs.
            foreach (var key in crcValue.Keys)
            {
                if (!AssetBundleHash128.ContainsKey(key))
                {
                    AssetBundleHash128.Add(key, Hash128.Parse(crcValue[key]));
                }
            }

            www.Dispose();
        }

        public UnityEngine.AssetBundle LoadAssetBundleByName(string assetName)
        {
            var assetPath = GameManager.DomainConfig.AssetBundleUrl + AssetBundleManager.Platform + "/" + assetName.ToLower();
            // Looks the bundle up by the same URL it was downloaded under.
            var assetBundle = AssetBundleManager.GetAssetBundle(assetPath);

            return assetBundle;
        }

        public GameObject LoadGameObject(Transform parent, string path)
        {
            GameObject resultObj;

            try
            {
                // "Common/PopupLoading" uses bundle "Common", lower-cased later to "common", and
                // asset "PopupLoading"; a path starting with "game", such as "Game/X/Table", uses
                // bundle "Game/X" and asset "Table".
                var paths = path.Split('/');
                var assetBundlePath = paths[0].ToLower().Equals("game") ? paths[0] + "/" + paths[1] : paths[0];
                resultObj = Instantiate(LoadAssetBundleByName(assetBundlePath).LoadAsset<GameObject>(paths[paths.Length - 1]));

                // The copy is parented, then placed at the parent's origin at unit scale.
                resultObj.transform.SetParent(parent);
                resultObj.transform.localPosition = Vector3.zero;
                resultObj.transform.localScale = Vector3.one;
            }
            catch (Exception e)
            {
                // Any exception along the way is logged and gives null, so callers must check the
                // result.
                Debug.Log(e.Message + "Path: " + path);
                resultObj = null;
            }
            return resultObj;
        }

        /// <summary>
        /// Loads like the non-generic overload, optionally renames the copy, and returns its T
        /// component, adding one when the prefab lacks it.
        /// </summary>
        public T LoadGameObject<T>(Transform parent, string path, string objName = "") where T : Component
        {
            if (!string.IsNullOrEmpty(path))
            {
                try
                {
                    var paths = path.Split('/');
                    var assetBundlePath = paths[0].ToLower().Equals("game") ? paths[0] + "/" + paths[1] : paths[0];
                    GameObject resultObj;

                    resultObj = Instantiate(LoadAssetBundleByName(assetBundlePath).LoadAsset<GameObject>(paths[paths.Length - 1]));

                    resultObj.transform.SetParent(parent);
                    resultObj.transform.localScale = Vector3.one;
                    resultObj.transform.localPosition = Vector3.zero;

                    if (!string.IsNullOrEmpty(objName))
                    {
                        resultObj.name = objName;
                    }

                    var component = resultObj.GetComponent<T>();
                    if (component != null)
                    {
                        return component;
                    }
                    return resultObj.AddComponent<T>();
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message + "Path: " + path);
                    return null;
                }
            }

            // With no path, an empty object named objName is made instead; its scale is zero,
            // unlike the loaded case.
            var newObj = new GameObject { name = objName };

            newObj.transform.SetParent(parent);
            newObj.transform.localScale = Vector3.zero;
            return newObj.AddComponent<T>();
        }

        public T LoadFile<T>(string path) where T : UnityEngine.Object
        {
            try
            {
                var paths = path.Split('/');
                var assetBundlePath = paths[0].ToLower().Equals("game") ? paths[0] + "/" + paths[1] : paths[0];

                // Returns the asset from the bundle itself, with nothing instantiated or parented.
                return LoadAssetBundleByName(assetBundlePath).LoadAsset<T>(paths[paths.Length - 1]);
            }
            catch (Exception)
            {
                Debug.LogError("Cannot load file: " + path);
                return null;
            }
        }

        #endregion
    }
}
