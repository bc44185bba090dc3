/*
 * Shows a chip stack with its amount and the account it belongs to. A zero or negative amount
 * hides it, and Hide also clears the account.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.CommonCardGame
{
    public class CardGameChip : MonoBehaviour
    {
        public Text TxtChip;
        public Image ImgChip;

        public Vector3 BasePosition;

        public long AccountId;

        private void Awake()
        {
            // Captured once on Awake as the chip's starting local position.
            BasePosition = transform.localPosition ;
        }

        public void Show(long chipValue)
        {
            if (chipValue <= 0)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            TxtChip.text = Utils.NumberGroup(chipValue);
        }

        public IEnumerator FadeIn(float duration)
        {
            StartCoroutine(Utils.FadeIn(TxtChip, duration));
            StartCoroutine(Utils.FadeIn(ImgChip, duration));
            // The text and icon fades run alongside, and only the root Image fade is awaited. They
            // share one duration, so they finish together.
            yield return StartCoroutine(Utils.FadeIn(transform.GetComponent<Image>(), duration));
        }

        public void Show(long accountId, long chipValue)
        {
            AccountId = accountId;
            Show(chipValue);
        }

        public void Hide()
        {
            AccountId = 0;
            gameObject.SetActive(false);
        }
    }

}
