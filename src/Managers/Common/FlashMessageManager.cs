using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Common
{
    /// <summary>
    /// A short message over the screen. ShowMessage hides it again after its time; the NotHide and
    /// NotEffect forms stay until Hide or the next message.
    /// </summary>
    public class FlashMessageManager : MonoBehaviour
    {
        public Text TxtMessage;

        private Coroutine _coroutine;

        /// <summary>
        /// Shows the message after delay seconds, popping in, and hides it time seconds later.
        /// </summary>
        public void ShowMessage(string message, float time, float delay = 0)
        {
            Show();
            _coroutine = StartCoroutine(IeShowMessage(message, time, delay));
        }

        /// <summary>
        /// Pops the message in and keeps it until Hide.
        /// </summary>
        public void ShowMessageNotHide(string message)
        {
            Show();
            SetMessage(message, true);
        }

        /// <summary>
        /// Shows the message at once, with no pop-in, and keeps it until Hide; for texts that
        /// change every second.
        /// </summary>
        public void ShowMessageNotEffect(string message)
        {
            Show();
            SetMessage(message, false);
        }

        public void Hide()
        {
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
                _coroutine = null;
            }
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Stops the pending hide of an earlier message; the object must be active to run one.
        /// </summary>
        private void Show()
        {
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
                _coroutine = null;
            }
            gameObject.SetActive(true);
        }

        private void SetMessage(string message, bool isEffect)
        {
            TxtMessage.text = message;
            if (isEffect)
            {
                transform.localScale = Vector3.zero;
                transform.DOScale(Vector3.one, 0.2f);
            }
            else
            {
                transform.localScale = Vector3.one;
            }
        }

        private IEnumerator IeShowMessage(string message, float time, float delay)
        {
            TxtMessage.text = string.Empty;
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }
            SetMessage(message, true);
            yield return new WaitForSeconds(time);
            _coroutine = null;
            gameObject.SetActive(false);
        }
    }
}
