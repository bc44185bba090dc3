/*
 * Shows a one-button popup with the given text; pressing the button runs the optional callback and
 * then deactivates the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Common
{
    public class CommandPopupManager : MonoBehaviour
    {
        public Text TxtContent;
        public Button BtnCommand;
        public Image Bg;

        public void Show(string content, Action callbackOk = null)
        {
            gameObject.SetActive(true);
            TxtContent.text = content;
            // The callback runs before Hide, so it still sees the popup active.
            Utils.ClickListener(BtnCommand, () =>
            {
                callbackOk?.Invoke();
                Hide();
            });
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
