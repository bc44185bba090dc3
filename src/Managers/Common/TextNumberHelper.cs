using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Common
{
    /// <summary>
    /// Shows a number, digit-grouped, on the Text of its object; IncreaseTo counts to the new
    /// value over a second, SetTo shows it at once.
    /// </summary>
    public class TextNumberHelper : MonoBehaviour
    {
        private const float CountTime = 1f;

        private Text _text;
        private long _value;
        private Coroutine _coroutine;

        private void Awake()
        {
            _text = GetComponent<Text>();
        }

        /// <summary>
        /// Counts from the shown value to the new one; an inactive object just shows the value.
        /// </summary>
        public void IncreaseTo(long value)
        {
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
                _coroutine = null;
            }
            if (!gameObject.activeInHierarchy)
            {
                SetTo(value);
                return;
            }
            _coroutine = StartCoroutine(IeCount(_value, value));
        }

        public void SetTo(long value)
        {
            if (_text == null) _text = GetComponent<Text>();
            _value = value;
            _text.text = Utils.NumberGroup(value);
        }

        private IEnumerator IeCount(long from, long to)
        {
            var time = 0f;
            while (time < CountTime)
            {
                SetTo(from + (long)((to - from) * (time / CountTime)));
                yield return null;
                time += Time.deltaTime;
            }
            SetTo(to);
            _coroutine = null;
        }
    }
}
