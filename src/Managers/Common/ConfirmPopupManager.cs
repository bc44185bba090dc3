/*
 * Shows a question in a popup and binds its confirm and cancel buttons, through
 * Utils.ClickListener, to the caller's optional actions on each Show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Common
{
    /// <summary>
    /// A question with confirm and cancel; either button closes the popup before its action runs.
    /// </summary>
    public class ConfirmPopupManager : MonoBehaviour
    {
        public Text TxtContent;
        public Button BtnConfirm;
        public Button BtnCancel;

        /// <summary>
        /// Either action may be null; that button then only closes the popup.
        /// </summary>
        public void Show(string content, Action confirmAction = null, Action cancelAction = null)
        {
            gameObject.SetActive(true);
            TxtContent.text = content;
            Utils.ClickListener(BtnConfirm, () =>
            {
                Hide();
                // Hide has already run, so an action that calls Show again leaves the new popup
                // open.
                confirmAction?.Invoke();
            });
            Utils.ClickListener(BtnCancel, () =>
            {
                Hide();
                cancelAction?.Invoke();
            });
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
