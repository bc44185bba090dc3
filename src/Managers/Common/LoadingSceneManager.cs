/*
 * Shows an overlay with a progress bar while a scene loads asynchronously, moves the bar by random
 * steps each frame and hides the overlay once loading finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

namespace Assets.Scripts.Managers.Common
{
	public class LoadingSceneManager : MonoBehaviour
	{
		public Image LoadingProgress;

		public Image BackGround;

		private float _percent;

		public void LoadScene(string level)
		{
			this.gameObject.SetActive(true);
			this._percent = 0;
			this.StartCoroutine(IeLoadScene(level));
		}

		public IEnumerator IeLoadScene(string level)
		{
			this.LoadingProgress.fillAmount = _percent;
			var operation = SceneManager.LoadSceneAsync(level);

			while (!operation.isDone)
			{
				// Random Value Loading.
				if (_percent < 0.8f) {
					this._percent += UnityEngine.Random.Range(0.10f, 0.3f);
				}
				if (_percent > 1) {
					_percent = 1;
				}

				this.LoadingProgress.DOFillAmount(_percent, 0.05f);
				yield return 0;

			}


            this.gameObject.SetActive(false);
		}
	}
}
