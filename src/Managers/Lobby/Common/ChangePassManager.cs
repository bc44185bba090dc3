/*
 * Runs the change-password panel. Show clears the password fields and loads a captcha. UpdatePass
 * checks the inputs locally, then sends the current and new passwords with the captcha's verify
 * token and the user's typed answer. On success, the session is logged out and the lobby resets.
 * On failure, an error message is shown for the returned code and a new captcha is loaded.
 */
using Assets.Scripts.Managers.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class ChangePassManager : MonoBehaviour
    {
        public InputField IfCurrPass;
        public InputField IfNewPass;
        public InputField IfReEnterPass;
        public InputField IfCaptcha;
        public RawImage Captcha;
        public Button BtnRefreshCapt;
        public Button BtnBack;
        public Button BtnUpdate;

        /// <summary>
        /// Token returned alongside the current captcha image and sent with the typed answer. Each
        /// RefreshCaptcha replaces it, so the image and token stay paired.
        /// </summary>
        private string _verifyCaptcha = string.Empty;

        private void Start()
        {
            BtnBack.onClick.AddListener(Hide);
            BtnRefreshCapt.onClick.AddListener(RefreshCaptcha);
            BtnUpdate.onClick.AddListener(UpdatePass);
        }

        private void UpdatePass()
        {
            if (CheckCondition())
            {
                GameManager.Instance.Connector.UpdatePassword(IfCurrPass.text, IfNewPass.text, _verifyCaptcha, IfCaptcha.text, (response) =>
                {
                    // A code of zero or above means success. Negative codes are turned into text
                    // by Utils.GetErrorMessage.
                    if (response.Code >= 0)
                    {
                        PopupManager.Instance.ShowCommandMessage("Đổi mật khẩu thành công, mời bạn đăng nhập lại!");
                        Hide();

                        // After a successful change, the current session ends and the user must
                        // log in again with the new password.
                        GameManager.Instance.Connector.Logout();
                        LobbyManager.Instance.BackToMainLobby();
                    }
                    else
                    {
                        PopupManager.Instance.ShowCommandMessage(Utils.GetErrorMessage(response.Code));
                        // Clears the typed captcha and fetches a new one, so the next attempt
                        // sends a fresh image and token pair.
                        RefreshCaptcha();
                    }
                });
            }
        }

        private void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
            // The captcha field is not cleared here because RefreshCaptcha clears it.
            IfCurrPass.text = string.Empty;
            IfNewPass.text = string.Empty;
            IfReEnterPass.text = string.Empty;

            RefreshCaptcha();
        }

        /// <summary>
        /// Checks in order: all four fields filled, new password different from the current one,
        /// re-entry matching. The first failure shows its message and returns false. For example,
        /// current "abc" and new "abc" fail at the second check even if the re-entry matches.
        /// </summary>
        private bool CheckCondition()
        {
            if (string.IsNullOrEmpty(IfCaptcha.text) || string.IsNullOrEmpty(IfCurrPass.text) || string.IsNullOrEmpty(IfNewPass.text) || string.IsNullOrEmpty(IfReEnterPass.text))
            {
                PopupManager.Instance.ShowCommandMessage("Bạn chưa nhập đủ thông tin");
                return false;
            }

            if (IfNewPass.text == IfCurrPass.text)
            {
                PopupManager.Instance.ShowCommandMessage("Mật khẩu mới không được trùng với mật khẩu hiện tại");
                return false;
            }

            if (IfNewPass.text != IfReEnterPass.text)
            {
                PopupManager.Instance.ShowCommandMessage("Nhập lại mật khẩu không chính xác");
                return false;
            }

            return true;
        }

        private void RefreshCaptcha()
        {
            IfCaptcha.text = string.Empty;

            // The reply arrives later. Until then, _verifyCaptcha keeps its previous value, which
            // is empty on first use.
            GameManager.Instance.Connector.GetCaptchaAccount((tex, verify) =>
            {
                Captcha.texture = tex;
                _verifyCaptcha = verify;
            });
        }
    }
}
