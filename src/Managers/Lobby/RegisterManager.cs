/*
 * Runs the account registration form. It checks the inputs locally, sends them with a captcha
 * answer to the connector, and on success logs the player in. Awake finds every input and button
 * by child name and wires the buttons, which must happen before OnEnable loads a captcha into
 * those fields. Each captcha load replaces both the image and the verification token that Register
 * sends. A failed registration loads a fresh captcha.
 */
using Assets.Scripts.Managers.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby
{
    public class RegisterManager : MonoBehaviour
    {
        #region Attributes

        private InputField _ifUsername;
        private InputField _ifNickname;
        private InputField _ifPassword;
        private InputField _ifConfirmPassword;
        private InputField _ifCaptcha;
        private Button _btnRegister;
        private Button _btnBack;
        private Button _btnRefreshCaptcha;
        private RawImage _imgCaptcha;
        /// <summary>
        /// Token from the last captcha load, sent with the user's answer. It stays empty until the
        /// first load returns.
        /// </summary>
        private string _verifyCaptcha = string.Empty;
        #endregion
        #region Implements MonoBehaviour
        /// <summary>
        /// Awake runs before OnEnable, so the fields exist before RefreshCaptcha uses them.
        /// </summary>
        private void Awake()
        {
            Init();
        }
        private void OnEnable()
        {
            // A new captcha is loaded every time the form is enabled, not only the first time.
            RefreshCaptcha();
        }
        #endregion

        #region Function

        public void Show()
        {
            gameObject.SetActive(true);
            
            // The captcha field is not cleared here; enabling the form calls RefreshCaptcha, which
            // clears it.
            _ifUsername.text = string.Empty;
            _ifNickname.text = string.Empty;
            _ifPassword.text = string.Empty;
            _ifConfirmPassword.text = string.Empty;
        }

        private void Init()
        {
            // Each lookup needs a child with this exact name. If one is missing, Find returns null
            // and the GetComponent call fails.
            _ifUsername = transform.Find("InputAccountName").GetComponent<InputField>();
            _ifNickname = transform.Find("InputPlayerName").GetComponent<InputField>();
            _ifPassword = transform.Find("InputPassword").GetComponent<InputField>();
            _ifConfirmPassword = transform.Find("InputConfirmPassword").GetComponent<InputField>();
            _ifCaptcha = transform.Find("InputCaptcha").GetComponent<InputField>();
            _btnRegister = transform.Find("BtnRegister").GetComponent<Button>();
            _btnBack = transform.Find("BtnBack").GetComponent<Button>();
            _btnRefreshCaptcha = transform.Find("BtnRefeshCaptcha").GetComponent<Button>();
            _imgCaptcha = transform.Find("ImgCaptcha").GetComponent<RawImage>();

            _btnRegister.onClick.AddListener(Register);
            _btnRefreshCaptcha.onClick.AddListener(RefreshCaptcha);
            _btnBack.onClick.AddListener(Hide);
        }
        
        private void Register()
        {
            // Loading is shown before validation, so every early return must hide it again.
            PopupManager.Instance.ShowLoading(20);
            var condition = CheckInputCondition();
            if (!string.IsNullOrEmpty(condition))
            {
                PopupManager.Instance.ShowCommandMessage(condition, null);
                PopupManager.Instance.HideLoading();
                return;
            }
            // Sends the captcha answer together with the token of the image the user saw.
            GameManager.Instance.Connector.Register(_ifUsername.text, _ifNickname.text, _ifPassword.text, _ifCaptcha.text, _verifyCaptcha,
                RegisterSuccess, RegisterFail);
        }

        private void RegisterSuccess(Models.Account.AccountModel accountInfo)
        {
            // The login type is set before the shared login handler runs.
            GameManager.Instance.LoginType = Models.Enums.ELoginType.Email;
            PopupManager.Instance.HideLoading();

            // The account is stored before OnLoginSuccess and ShowLoginSuccess, so both can read
            // it.
            GameManager.AccountInfo = accountInfo;
            GameManager.Instance.OnLoginSuccess();
            LobbyManager.Instance.ShowLoginSuccess(accountInfo);
        }

        private void RegisterFail(string errorMessage)
        {
            PopupManager.Instance.HideLoading();
            PopupManager.Instance.ShowCommandMessage(errorMessage, null);
            // Loads a new captcha so the next attempt sends a new answer and token.
            RefreshCaptcha();
        }
        
        private void RefreshCaptcha()
        {
            _ifCaptcha.text = string.Empty;

            // Texture and token are updated together in one callback so they always describe the
            // same captcha.
            GameManager.Instance.Connector.GetCaptchaAccount( (tex, verify) =>
            {
                _imgCaptcha.texture = tex;
                _verifyCaptcha = verify;
            });
        }

        /// <summary>
        /// Returns the first failed check's message, or an empty string if all pass. The caller
        /// treats any non-empty result as a failure. The username only has to be non-empty. The
        /// nickname must be 6 to 12 characters inclusive: 5 fails, 6 and 12 pass, 13 fails.
        /// Password and confirmation must match exactly, case included.
        /// </summary>
        private string CheckInputCondition()
        {
            if (string.IsNullOrEmpty(_ifUsername.text))
                return "Bạn chưa nhập tên đăng nhập";
            else if (string.IsNullOrEmpty(_ifNickname.text))
                return "Bạn chưa nhập tên nhân vật";
            else if (_ifNickname.text.Length < 6 || _ifNickname.text.Length > 12)
                return "Tên tài khoản nhập sai quy tắc\nTên tài khoản tối thiểu 6 ký tự, tối đa 12 ký tự.";
            else if (!_ifPassword.text.Equals(_ifConfirmPassword.text))
                return "Mật khẩu không khớp nhau";
            return string.Empty;
        }
        
        public void Hide()
        {
            gameObject.SetActive(false);
        }
        #endregion
    }
}
