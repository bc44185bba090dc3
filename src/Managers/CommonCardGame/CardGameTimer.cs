using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.CommonCardGame
{
    /// <summary>
    /// Turn timer: a fill runs from empty to full over the given seconds while the color goes
    /// green, then yellow at half time, then red.
    /// </summary>
    public class CardGameTimer : MonoBehaviour
    {
        [SerializeField]
        public Image ImgTimer;

        private Coroutine _myCoroutine;

        private Tween _myTween1;
        private Tween _myTween2;
        private Tween _myTween3;

        public void Show(  int time)
        {
            gameObject.SetActive(true);
            ImgTimer.color = Color.green;
            ImgTimer.fillAmount = 0;

            // A timer restarted mid-turn stops the old sequence first, so an earlier run cannot
            // hide the new one.
            if (_myCoroutine != null)
            {
                StopCoroutine(_myCoroutine);
                _myTween1.Kill();
                _myTween2.Kill();
                _myTween3.Kill();
            }

            _myCoroutine = StartCoroutine(IeShow(time));
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            _myTween1.Kill();
            _myTween2.Kill();
            _myTween3.Kill();
        }

        private IEnumerator IeShow(int duration)
        {
            _myTween1 = ImgTimer.DOFillAmount(1f, duration).SetAutoKill();
            _myTween2 = ImgTimer.DOColor(Color.yellow, duration / 2f).SetAutoKill();
            // The yellow and red halves run one after another, so together they cover the whole
            // duration.
            yield return _myTween2.WaitForCompletion();
            _myTween3 = ImgTimer.DOColor(Color.red, duration / 2f);
            yield return _myTween3.WaitForCompletion();
            Hide();
        }
    }
}
