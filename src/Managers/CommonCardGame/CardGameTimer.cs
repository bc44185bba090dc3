/*
 * Shows a countdown ring that fills over the given seconds and then hides itself. Its colour goes
 * from green to yellow over the first half and to red over the second. Calling Show again restarts
 * it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.CommonCardGame
{
    public class CardGameTimer : MonoBehaviour
    {
        [SerializeField]
        public Image ImgTimer;

        private Coroutine _coShow;

        private Tween _fillTween;
        private Tween _yellowTween;
        private Tween _redTween;

        public void Show(  int time)
        {
            gameObject.SetActive(true);
            ImgTimer.color = Color.green;
            ImgTimer.fillAmount = 0;

            // Stops the previous run and its tweens, so a restart does not leave two sets of
            // tweens on the same image.
            if (_coShow != null)
            {
                StopCoroutine(_coShow);
                _fillTween.Kill();
                _yellowTween.Kill();
                _redTween.Kill();
            }

            _coShow = StartCoroutine(IeShow(time));
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            _fillTween.Kill();
            _yellowTween.Kill();
            _redTween.Kill();
        }

        private IEnumerator IeShow(int duration)
        {
            _fillTween = ImgTimer.DOFillAmount(1f, duration).SetAutoKill();
            // With 10 seconds, yellow is reached at 5 and red at 10, when the fill also completes.
            _yellowTween = ImgTimer.DOColor(Color.yellow, duration / 2f).SetAutoKill();
            yield return _yellowTween.WaitForCompletion();
            _redTween = ImgTimer.DOColor(Color.red, duration / 2f);
            yield return _redTween.WaitForCompletion();
            Hide();
        }
    }
}
