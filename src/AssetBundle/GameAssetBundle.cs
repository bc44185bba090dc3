/*
 * Drives one game card in a menu: it looks up the game's asset bundle hash, builds the bundle URL,
 * and switches the card's child objects between a download prompt, a progress bar and a ready
 * state. Awake caches the child objects. Start wires the card's button and runs CheckIsCaching,
 * which fills in the URL and hash that every later click and download uses. A click either reloads
 * a cached version or starts a download through AssetBundleManager, whose callbacks drive the
 * progress bar and the final state.
 */
using System.Collections;
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Models.Enums;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.AssetBundle
{
    [DisallowMultipleComponent]
    public class GameAssetBundle : MonoBehaviour
    {
        [SerializeField] public EGame GameId;

        /// <summary>
        /// Lowercased before use, both as the key into ResourceManager.AssetBundleHash128 and as
        /// the last URL segment, so its casing does not affect lookup.
        /// </summary>
        [SerializeField] public string AssetBundleName;

        private string _gameAssetName;
        /// <summary>
        /// Version hash taken from the shared hash table; together with _bundleUrl it identifies
        /// the cached copy that Caching.IsVersionCached checks.
        /// </summary>
        private Hash128 _gameAssetHash;
        /// <summary>
        /// Stays null until CheckIsCaching finds this bundle in the hash table.
        /// </summary>
        private string _bundleUrl;
        private bool _isCaching;

        private Button _btnGame;
        private Image _statusGame;
        private Image _imgprogress;
        private GameObject _download;
        private GameObject _downloading;
        private GameObject _progress;
        private Text _txtPercent;

        private void Awake()
        {
            Init();
        }

        /// <summary>
        /// Looks up the card's child objects by path. Each path must exist under this transform, or
        /// Find returns null and the chained call throws. It is kept separate from Awake so
        /// ShowGameDisable can run it when Awake has not happened yet.
        /// </summary>
        private void Init()
        {
            _download = transform.Find("Download").gameObject;
            _downloading = transform.Find("Downloading").gameObject;
            _imgprogress = _downloading.transform.Find("Process/Image").GetComponent<Image>();
            _progress = _downloading.transform.Find("Process").gameObject;
            _txtPercent = _downloading.transform.Find("Percent/TxtPercent").GetComponent<Text>();
            _statusGame = transform.Find("Status").GetComponent<Image>();
        }

        /// <summary>
        /// A null sprite hides the status badge instead of showing an empty image; isAvailable
        /// decides whether the whole card is visible.
        /// </summary>
        public void LoadStatusGame(bool isAvailable, Sprite status = null)
        {
            if (status == null)
            {
                _statusGame.gameObject.SetActive(false);
            }
            else
            {
                _statusGame.gameObject.SetActive(true);
                _statusGame.sprite = status;
            }

            // Card visibility is set last, so the badge is prepared even when the card starts
            // hidden.
            gameObject.SetActive(isAvailable);
        }

        private void Start()
        {
            _btnGame = gameObject.GetComponent<Button>();
            _btnGame.onClick.AddListener(OnClickGame);

            // Runs in Start, after Awake, and needs ResourceManager.AssetBundleHash128 already
            // filled; if it is null, the card keeps whatever child state it had in the scene.
            CheckIsCaching();
        }

        private void OnClickGame()
        {
            // Checked again on each click because a download may have finished since Start.
            _isCaching = Caching.IsVersionCached(_bundleUrl, _gameAssetHash);

            if (_isCaching)
            {
                StartCoroutine(LoadAsset());
            }
            else
            {
                // A non-null request for this URL means a download is still running, so a second
                // click shows a wait message and returns instead of starting a duplicate download.
                WWW wwwTask = AssetBundleManager.GetWWW(_bundleUrl);

                if (wwwTask != null)
                {
                    PopupManager.Instance.ShowCommandMessage("Bạn đang download game, xin vui lòng đợi!", null);
                    return;
                }

                DownloadGame();
            }
        }

        public void ShowGameDisable()
        {
            gameObject.SetActive(false);

            // Awake does not run on an object that has never been active, so the child references
            // may still be null here; Init fills them before ShowDownloadDone uses them.
            if (_download == null)
            {
                Init();
            }

            ShowDownloadDone();
        }

        public void ShowNotDownload()
        {
            _download.SetActive(true);
            _downloading.SetActive(false);
            _progress.SetActive(false);
            // Resets the bar so a later download starts from empty rather than from where a failed
            // one stopped.
            _imgprogress.fillAmount = 0f;
        }

        public void DownloadGame()
        {
            _download.SetActive(false);
            _downloading.SetActive(true);
            _progress.SetActive(true);

            // The coroutine runs on this component, so deactivating or destroying the card stops
            // it; progress, success and failure come back through the three callbacks.
            StartCoroutine(AssetBundleManager.DownloadAssetBundle(_bundleUrl, _gameAssetHash, UpdateProgress, DownloadAssetDone, DownloadAssetFail));
        }

        public void ShowDownloadDone()
        {
            _download.SetActive(false);
            _downloading.SetActive(false);
            _progress.SetActive(false);
        }

        private void DownloadAssetDone(string url)
        {
            ShowDownloadDone();
        }

        private void DownloadAssetFail(string url)
        {
            ShowNotDownload();
        }

        private IEnumerator LoadAsset()
        {
            // Reuses the download routine with no callbacks, so loading a cached bundle leaves the
            // card's UI untouched.
            yield return StartCoroutine(AssetBundleManager.DownloadAssetBundle(_bundleUrl, _gameAssetHash, null, null, null));
        }

        public void UnloadGame()
        {
            // Lowercased the same way as in CheckIsCaching, so it names the same bundle key.
            AssetBundleManager.UnloadGame(AssetBundleName.ToLower());
        }

        public void CheckIsCaching()
        {
            if (ResourceManager.AssetBundleHash128 != null)
            {
                _gameAssetName = AssetBundleName.ToLower();
                // An empty name cannot be looked up, so the card keeps its current state.
                if (string.IsNullOrEmpty(_gameAssetName))
                {
                    Debug.LogWarning("AssetName cannot be null");
                    return;
                }

                // A game missing from the hash table returns early, which leaves _bundleUrl null
                // and the card unchanged.
                if (!ResourceManager.AssetBundleHash128.ContainsKey(_gameAssetName))
                {
                    return;
                }

                ResourceManager.AssetBundleHash128.TryGetValue(_gameAssetName, out _gameAssetHash);

                // Example: the versioned base URL, then the game segment from UrlGame(), then
                // "poker" for an AssetBundleName of "Poker".
                _bundleUrl = GameManager.DomainConfig.AssetBundleUrl + AssetBundleManager.UrlGame() + _gameAssetName;
                _isCaching = Caching.IsVersionCached(_bundleUrl, _gameAssetHash);
                if (_isCaching)
                {
                    ShowDownloadDone();
                }
                else
                {
                    ShowNotDownload();
                }
            }
        }

        private void UpdateProgress(float progress)
        {
            // Progress is a fraction: 0.456 fills the bar to 0.456, and the int cast truncates the
            // label to "45%".
            _imgprogress.fillAmount = progress;
            _txtPercent.text = (int)(progress * 100f) + "%";
        }
    }
}
