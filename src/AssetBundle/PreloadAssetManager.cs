/*
 * Shows the startup preload screen. A percentage label and fill bar follow ResourceManager's
 * preload progress events, and a failure panel offers a quit button. The screen subscribes while
 * enabled, unsubscribes when disabled, and hides itself once progress reaches 1.
 */
using Assets.Scripts.Managers.Common;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.AssetBundle
{
    public class PreloadAssetManager : MonoBehaviour
    {
        public Text TxtProgress;
        public Text TxtMessage;
        public Image ImgProgress;
        public GameObject LoadingFail;
        public Button BtnQuit;

        private void Awake()
        {
            // Starts from zero so the screen shows no stale value before the first event.
            TxtProgress.text = "0%";
            ImgProgress.fillAmount = 0f;
        }

        private void Start()
        {
            BtnQuit.onClick.AddListener(Application.Quit);
        }

        private void OnEnable()
        {
            // Paired with OnDisable so the handlers are removed whenever the screen is hidden;
            // hiding it at full progress therefore also stops further updates.
            ResourceManager.Instance.OnPreloadAsset += OnPreloadAsset;
            ResourceManager.Instance.OnPreloadAssetFailed += OnPreloadAssetFailed;
        }

        private void OnDisable()
        {
            ResourceManager.Instance.OnPreloadAsset -= OnPreloadAsset;
            ResourceManager.Instance.OnPreloadAssetFailed -= OnPreloadAssetFailed;
        }

        private void OnPreloadAsset(float progress)
        {
            if (progress >= 1f)
            {
                // Deactivating here triggers OnDisable and unsubscribes, but the lines below still
                // run, so the label ends at "100%".
                gameObject.SetActive(false);
            }

            TxtProgress.text = (int)(progress * 100f) + "%";
            // Tweens the bar over 0.05 seconds instead of jumping, which smooths small steps.
            ImgProgress.DOFillAmount(progress, 0.05f);
        }

        private void OnPreloadAssetFailed(string messages)
        {
            LoadingFail.SetActive(true);

            // An empty message keeps whatever text the panel already shows.
            if (!string.IsNullOrEmpty(messages))
            {
                TxtMessage.text = messages;
            }
        }
    }
}
