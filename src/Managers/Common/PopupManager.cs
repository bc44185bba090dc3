/*
 * Creates the shared popups on first use and reuses them afterwards. Each Show method instantiates
 * its prefab from the common asset bundle under the container given to SetContainer, moves it to
 * the last sibling so it draws above the other popups there, and hands it the message and
 * callbacks. The loading overlay is hidden either by HideLoading or by a timer coroutine once its
 * time-out passes.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Managers.Common
{

	public class PopupManager : BDontDestroySingleton<PopupManager>
	{
		private Transform _container;

		private LoadingSceneManager _loadingScene;

		private FlashMessageManager _flashMessage;

		private CommandPopupManager _commandPopup;

		private ConfirmPopupManager _confirmPopup;

		private GameObject _loadingObj;

		private Coroutine _loadingCoroutine;


		/// <summary>
		/// Must be called before any Show or LoadScene call, because popups are created lazily
		/// under this transform and stay there once created.
		/// </summary>
		public void SetContainer(Transform container)
		{
			this._container = container;
		}

		public void LoadScene(string sceneName)
		{
			if (this._loadingScene == null)
			{
				this._loadingScene = ResourceManager.Instance.LoadGameObject<LoadingSceneManager>(_container,
					"Common/PopupLoadingScene");
			}
			this._loadingScene.transform.SetAsLastSibling();
			this._loadingScene.LoadScene(sceneName);
		}

		public void ShowLoading(float timeOut = 20)
		{
			if (!this._loadingObj)
			{
				this._loadingObj = ResourceManager.Instance.LoadGameObject(_container, "Common/PopupLoading");
			}

			this._loadingObj.transform.SetAsLastSibling();


			// Stopping the previous timer makes each call restart the time-out; otherwise an older
			// timer could hide an overlay that was just shown again.
			if (this._loadingCoroutine != null)
			{
				StopCoroutine(this._loadingCoroutine);
			}

			this._loadingCoroutine = StartCoroutine(IeShowLoading(timeOut));
		}

		private IEnumerator IeShowLoading(float timeOut)
		{
			this._loadingObj.SetActive(true);

			yield return new WaitForSeconds(timeOut);

			if (this._loadingObj)
			{
				this._loadingObj.SetActive(false);
			}
		}

		/// <summary>
		/// The pending timer is left running, but it only deactivates the object, and the next
		/// ShowLoading stops it.
		/// </summary>
		public void HideLoading()
		{
			if (this._loadingObj != null)
			{
				this._loadingObj.SetActive(false);
			}
		}

		public void ShowFlashMessage(string message, float timeOut = 3)
		{
			if (!this._flashMessage)
			{
				this._flashMessage = ResourceManager.Instance.LoadGameObject<FlashMessageManager>(_container,
					"Common/PopupFlashMessage");
			}

			this._flashMessage.transform.SetAsLastSibling();
			
			this._flashMessage.ShowMessage(message, timeOut);
		}

		public void ShowConfirmMessage(string message, System.Action confirmAction = null, System.Action cancelAction = null)
		{
			if (!this._confirmPopup)
			{
				this._confirmPopup = ResourceManager.Instance.LoadGameObject<ConfirmPopupManager>(_container,
					"Common/PopupConfirm");
			}

			this._confirmPopup.transform.SetAsLastSibling();

			this._confirmPopup.Show(message, confirmAction, cancelAction);
		}

		public void ShowCommandMessage(string message, System.Action commandAction = null)
		{
			if (!this._commandPopup)
			{
				this._commandPopup = ResourceManager.Instance.LoadGameObject<CommandPopupManager>(_container,
					"Common/PopupCommand");
			}

			this._commandPopup.transform.SetAsLastSibling();

			this._commandPopup.Show(message, commandAction);
		}

		public void ShowReconnecting(float timeOut = 20)
		{ 
		}

		public void HideReconnecting()
		{ 
		}
	}
}
