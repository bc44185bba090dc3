/*
 * Drives the account-security panel that adds an email address, sends and checks an OTP, and
 * changes an existing email. GetDataInfo loads the account through GameManager.Instance.Connector
 * and picks which controls to show. The send, verify and change buttons then move the panel
 * between steps. The steps share two things: the field _newEmail, which decides which verify call
 * runs, and GameManager.AccountInfo, which the send button reads and UpdateEmail writes. Every
 * server call follows the same pattern: show a loading popup, then hide it in the callback, and
 * either change the UI or show an error message.
 */
using Assets.Scripts.Managers.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class SecurityManager : MonoBehaviour
    {
        public Text TxtNickname;
        public Text TxtEmail;
        public InputField IfEmail;
        public InputField IfOtp;
        public InputField IfNewEmail;
        public Button BtnVerify;
        public Button BtnSendOtp;
        public Button Btnback;
        public Button BtnChange;
        public GameObject ObjEmail;
        /// <summary>
        /// SendOtp sets this from the new-email field. When it is empty, the verify button confirms
        /// the current email; otherwise it submits an email change to this value.
        /// </summary>
        private string _newEmail = string.Empty;
        // Start is called before the first frame update
        void Start()
        {
            // If the account has no email, the send button registers one through UpdateEmail.
            // Otherwise it shows a 20-second loading popup and requests an OTP. The check reads
            // GameManager.AccountInfo at click time, so it sees the local value that UpdateEmail
            // writes.
            Utils.ClickListener(BtnSendOtp, () =>
            {
                if (string.IsNullOrEmpty(GameManager.AccountInfo.Email))
                {
                    UpdateEmail();
                }
                else
                {
                    PopupManager.Instance.ShowLoading(20f);
                    SendOtp();
                }
            });
            BtnVerify.onClick.AddListener(() =>
            {
                if (string.IsNullOrEmpty(_newEmail))
                {
                    VerifyEmail();
                }
                else
                {
                    VerifyChangeMail();
                }
            });
            BtnChange.onClick.AddListener(ChangeEmail);
            Btnback.onClick.AddListener(Hide);
        }

        /// <summary>
        /// The panel is rebuilt from a fresh account fetch every time it opens.
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);
            GetDataInfo();
        }

        /// <summary>
        /// All inputs are hidden and cleared first. The callback then turns on the controls for one
        /// of three states: no email (email field and send button), an email with EmailStatus 0
        /// (email text and send button), or any other status (email text and change button).
        /// Nothing is shown until the callback runs.
        /// </summary>
        private void GetDataInfo()
        {
            DisableAllButton();
            GameManager.Instance.Connector.GetAccountInfo(account =>
            {
                TxtNickname.text = account.Nickname;
                if (string.IsNullOrEmpty(account.Email))
                {
                    ObjEmail.SetActive(false);
                    IfEmail.gameObject.SetActive(true);
                    BtnSendOtp.gameObject.SetActive(true);
                }
                else
                {
                    if (account.EmailStatus == 0)
                    {
                        ObjEmail.SetActive(true);
                        TxtEmail.text = account.Email;
                        BtnSendOtp.gameObject.SetActive(true);
                    }
                    else
                    {
                        ObjEmail.SetActive(true);
                        TxtEmail.text = account.Email;
                        BtnChange.gameObject.SetActive(true);
                    }
                }
            });
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void UpdateEmail()
        {
            // This reads IfEmail when the account has no email and IfNewEmail otherwise. When
            // reached from the send button the email is empty, so IfEmail is read.
            var newEmail = string.IsNullOrEmpty(GameManager.AccountInfo.Email) ? IfEmail.text : IfNewEmail.text;
            if (!string.IsNullOrEmpty(newEmail))
            {
                PopupManager.Instance.ShowLoading(20f);
                GameManager.Instance.Connector.UpdateEmail(newEmail, response =>
                {
                    // Any non-negative code counts as success. The panel switches to OTP entry
                    // with the verify button, and the local AccountInfo email is set to the new
                    // address.
                    if (response.Code >= 0)
                    {
                        DisableAllButton();
                        IfOtp.gameObject.SetActive(true);
                        ObjEmail.SetActive(true);
                        BtnSendOtp.gameObject.SetActive(false);
                        IfNewEmail.gameObject.SetActive(false);
                        BtnVerify.gameObject.SetActive(true);
                        TxtEmail.text = newEmail;
                        GameManager.AccountInfo.Email = newEmail;
                        PopupManager.Instance.HideLoading();
                    }
                    else
                    {
                        PopupManager.Instance.HideLoading();
                        PopupManager.Instance.ShowCommandMessage(Utils.GetErrorMessage(response.Code, null ,response.Message), null);
                    }
                });
            }
            else
            {
                PopupManager.Instance.HideLoading();
                PopupManager.Instance.ShowFlashMessage("Bạn chưa nhập email", 3f);
            }
        }

        private void SendOtp()
        {
            // This is overwritten on every call, and its value decides whether the next verify
            // click confirms the email or changes it.
            _newEmail = IfNewEmail.text;
            // Because && binds tighter than ||, this goes ahead when a new email was typed, or
            // when the account has an email whose EmailStatus is 0. The OTP request itself carries
            // no address.
            if (!string.IsNullOrEmpty(_newEmail) || GameManager.AccountInfo.Email != null && GameManager.AccountInfo.EmailStatus == 0)
            {
                GameManager.Instance.Connector.SendMailOtp(response =>
                {
                    PopupManager.Instance.HideLoading();
                    if (response.Code >= 0)
                    {
                        IfOtp.gameObject.SetActive(true);
                        ObjEmail.SetActive(true);
                        BtnSendOtp.gameObject.SetActive(false);
                        IfNewEmail.gameObject.SetActive(false);
                        BtnVerify.gameObject.SetActive(true);
                    }
                    else
                    {
                        PopupManager.Instance.ShowCommandMessage(Utils.GetErrorMessage(response.Code, null ,response.Message), null);
                        // On failure the send button is shown again so the user can retry. The
                        // loading popup is already hidden above for both outcomes.
                        BtnSendOtp.gameObject.SetActive(true);
                    }
                });
            }
            else
            {
                PopupManager.Instance.HideLoading();
                PopupManager.Instance.ShowFlashMessage("Bạn chưa nhập email mới", 3f);
            }
        }
        
        /// <summary>
        /// On success, GetDataInfo reloads the account so the panel shows its new state. Code -7
        /// gets a fixed OTP message, and other negative codes go through Utils.GetErrorMessage.
        /// </summary>
        private void VerifyEmail()
        {
            if (!string.IsNullOrEmpty(IfOtp.text))
            {
                PopupManager.Instance.ShowLoading(20f);
                GameManager.Instance.Connector.VerifyEmail(IfOtp.text, response =>
                {
                    PopupManager.Instance.HideLoading();
                    if (response.Code >= 0)
                    {
                        GetDataInfo();
                    }
                    else if (response.Code == -7)
                    {
                        PopupManager.Instance.ShowCommandMessage("Mã OTP không hợp lệ", null);
                    }
                    else
                    {
                        PopupManager.Instance.ShowCommandMessage(Utils.GetErrorMessage(response.Code, null ,response.Message), null);
                    }
                });
            }
            else
            {
                PopupManager.Instance.ShowFlashMessage("Bạn chưa nhập mã OTP", 3f);
            }
        }

        /// <summary>
        /// This follows the same flow as VerifyEmail, but passes _newEmail along with the OTP to
        /// the change-email call.
        /// </summary>
        private void VerifyChangeMail()
        {
            if (!string.IsNullOrEmpty(IfOtp.text))
            {
                PopupManager.Instance.ShowLoading(20f);
                GameManager.Instance.Connector.ChangeEmail(_newEmail, IfOtp.text, response =>
                {
                    PopupManager.Instance.HideLoading();
                    if (response.Code >= 0)
                    {
                        GetDataInfo();
                    }
                    else if (response.Code == -7)
                    {
                        PopupManager.Instance.ShowCommandMessage("Mã OTP không hợp lệ", null);
                    }
                    else
                    {
                        PopupManager.Instance.ShowCommandMessage(Utils.GetErrorMessage(response.Code, null ,response.Message), null);
                    }
                });
            }
            else
            {
                PopupManager.Instance.ShowFlashMessage("Bạn chưa nhập mã OTP", 3f);
            }
        }

        /// <summary>
        /// This clears every field through DisableAllButton, then shows the current email, the
        /// new-email field and the send button. Because the account already has an email, the send
        /// click then reaches SendOtp.
        /// </summary>
        private void ChangeEmail()
        {
            DisableAllButton();
            ObjEmail.SetActive(true);
            IfNewEmail.gameObject.SetActive(true);
            BtnSendOtp.gameObject.SetActive(true);
        }

        /// <summary>
        /// Besides hiding the inputs and buttons, this empties all three input fields, so each step
        /// starts with blank text.
        /// </summary>
        private void DisableAllButton()
        {
            BtnVerify.gameObject.SetActive(false);
            BtnChange.gameObject.SetActive(false);
            BtnSendOtp.gameObject.SetActive(false);
            IfEmail.gameObject.SetActive(false);
            IfNewEmail.gameObject.SetActive(false);
            IfOtp.gameObject.SetActive(false);
            ObjEmail.SetActive(false);
            IfEmail.text = string.Empty;
            IfNewEmail.text = string.Empty;
            IfOtp.text = string.Empty;
        }
    }
}
