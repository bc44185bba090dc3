/*
 * Runs a two-step password reset. Step 1 takes a username, an email and a captcha answer and asks
 * the server to send an OTP mail. On success, step 2 shows that email and takes the OTP, the new
 * password twice and a captcha answer. Both steps share one captcha token and one image, which are
 * refreshed on every step change and after each failed request. A response code of 0 or more
 * counts as success; negative codes are turned into an error popup.
 */
using Assets.Scripts.Managers.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class ForgotPasswordManager : MonoBehaviour
    {
        #region varriable

        public Button BtnClose;

        public GameObject Step1;
        public GameObject Step2;

        public InputField IfUserName;
        public InputField IfEmail;
        public InputField IfVerify;
        public Button BtnRefreshCapt;
        public Button BtnGetOtp;
        public RawImage Captcha;

        public Text TxtEmail;
        public InputField IfOtp;
        public InputField IfNewpassword;
        public InputField IfReNewpassword;
        public InputField IfVerifyStep2;
        public Button BtnRefreshCapt2;
        public Button BtnResetPass;
        public RawImage Captcha2;

        /// <summary>
        /// Token that came with the latest captcha image and is sent alongside the typed answer; it
        /// stays empty until the first captcha response arrives.
        /// </summary>
        private string _verifyCaptcha = string.Empty;

        #endregion

        #region Default

        private void Start()
        {
            BtnClose.onClick.AddListener(Hide);

            BtnRefreshCapt.onClick.AddListener(RefreshCaptcha);
            BtnRefreshCapt2.onClick.AddListener(RefreshCaptcha);
            BtnGetOtp.onClick.AddListener(SendOtp);
            BtnResetPass.onClick.AddListener(ResetPass);
        }

        #endregion

        #region Event

        public void Show()
        {
            gameObject.SetActive(true);
            // Reset runs on every show, so reopening always starts at step 1 with empty fields.
            ShowStep1();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        #endregion

        #region Support Method

        private void ShowStep1()
        {
            Step1.SetActive(true);
            Step2.SetActive(false);
            // RefreshCaptcha already clears both captcha answer fields before the explicit clears
            // below.
            RefreshCaptcha();
            IfEmail.text = string.Empty;
            IfNewpassword.text = string.Empty;
            IfOtp.text = string.Empty;
            IfReNewpassword.text = string.Empty;
            IfUserName.text = string.Empty;
            IfVerify.text = string.Empty;
            IfVerifyStep2.text = string.Empty;
        }

        private void ShowStep2()
        {
            // ResetPass sends this label's text rather than IfEmail, so step 2 uses the address
            // that step 1 submitted.
            TxtEmail.text = IfEmail.text;
            Step1.SetActive(false);
            Step2.SetActive(true);
            RefreshCaptcha();
        }

        /// <summary>
        /// The typed answers are cleared because they belong to the image being replaced; the new
        /// token and image are set only when the server response arrives.
        /// </summary>
        private void RefreshCaptcha()
        {
            IfVerify.text = string.Empty;
            IfVerifyStep2.text = string.Empty;
            // The same texture goes to both images, so either step shows the current captcha.
            GameManager.Instance.Connector.GetCaptchaAccount((Texture2D tex, string verify) =>
            {
                Captcha.texture = tex;
                Captcha2.texture = tex;
                _verifyCaptcha = verify;
            });
        }

        private void SendOtp()
        {
            if (!CheckConditionStep1()) return;
            // The loading overlay is hidden in the callback on both success and failure.
            PopupManager.Instance.ShowLoading(20);
            GameManager.Instance.Connector.SendMailResetPass(IfEmail.text, IfUserName.text, IfVerify.text, _verifyCaptcha, response =>
            {
                PopupManager.Instance.HideLoading();
                if (response.Code >= 0)
                {
                    ShowStep2();
                }
                else
                {
                    PopupManager.Instance.ShowCommandMessage(Utils.GetErrorMessage(response.Code));
                    // A failed request gets a new captcha, so the user retries against a fresh
                    // image and token.
                    RefreshCaptcha();
                }
            });
        }

        private void ResetPass()
        {
            if (!CheckConditionStep2()) return;
            PopupManager.Instance.ShowLoading(20);
            // The username still comes from the step 1 field, which ShowStep2 leaves untouched.
            GameManager.Instance.Connector.ResetPassByEmail(TxtEmail.text, IfOtp.text, IfNewpassword.text,
                IfUserName.text, IfVerifyStep2.text, _verifyCaptcha, response =>
                {
                    PopupManager.Instance.HideLoading();
                    if (response.Code >= 0)
                    {
                        PopupManager.Instance.ShowCommandMessage("Đổi mật khẩu thành công, mời bạn đăng nhập lại bằng mật khẩu mới", null);
                        gameObject.SetActive(false);
                    }
                    else
                    {
                        PopupManager.Instance.ShowCommandMessage(Utils.GetErrorMessage(response.Code));
                        RefreshCaptcha();
                    }
                });
        }
        #endregion

        #region Condition

        /// <summary>
        /// Checks only that the fields are non-empty; the email format is not checked here.
        /// </summary>
        private bool CheckConditionStep1()
        {
            if (string.IsNullOrEmpty(IfVerify.text) || string.IsNullOrEmpty(IfUserName.text)
                || string.IsNullOrEmpty(IfEmail.text))
            {
                PopupManager.Instance.ShowFlashMessage("Bạn chưa điền đầy đủ thông tin", 3);
                return false;
            }
            return true;

        }

        private bool CheckConditionStep2()
        {
            if (string.IsNullOrEmpty(IfOtp.text) || string.IsNullOrEmpty(IfNewpassword.text)
              || string.IsNullOrEmpty(IfReNewpassword.text) || string.IsNullOrEmpty(IfVerifyStep2.text))
            {
                PopupManager.Instance.ShowFlashMessage("Bạn chưa điền đầy đủ thông tin", 3);
                return false;
            }

            // An exact ordinal comparison, so differing case or spaces count as a mismatch.
            if (IfNewpassword.text != IfReNewpassword.text)
            {
                PopupManager.Instance.ShowFlashMessage("Mật khẩu nhập lại không đúng", 3);
                return false;
            }
            return true;
        }

        #endregion 


    }
}
