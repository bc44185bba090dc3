/*
 * Drives the lobby login panel: it finds its input fields and buttons under its own transform
 * once, fills the fields from saved player preferences when shown, and sends the entered
 * credentials to the game connector. The connector's callbacks close the loading popup and then
 * either store the returned account and hand control to the game and lobby managers, or show the
 * error text. Opening the panel through Show makes the lookups run before the fields are touched.
 */
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Models.Account;
using Assets.Scripts.Models.Enums;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby
{
    public class LoginManager : MonoBehaviour
    {
        private InputField _ifUsername;
        private InputField _ifPassword;
        private Button _btnLogin;
        private Button _btnRegister;
        private Button _btnBack;
        private Button _btnForgotPassword;

        /// <summary>
        /// Guards Init so the child lookups and click listeners are wired only once, even though
        /// both Awake and Show call it.
        /// </summary>
        private bool _isInit;

        private void Awake()
        {
            Init();
        }

        /// <summary>
        /// Show this instance.
        /// </summary>
        public void Show()
        {
            // Awake does not run on an object that has never been active, so Init runs here before
            // the fields are written. When SetActive then triggers Awake, the guard turns that
            // second Init into a no-op.
            Init();
            gameObject.SetActive(true);
            _ifUsername.text = PlayerPrefs.GetString("username",string.Empty);
            _ifPassword.text =PlayerPrefs.GetString("password", string.Empty);
        }

        /// <summary>
        /// Hide this instance.
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Init this instance.
        /// </summary>
        private void Init()
        {
            if (_isInit)
                return;
            // Each lookup expects a child with exactly this name directly under this transform. If
            // one is missing, Find returns null and the GetComponent call throws.
            _ifUsername = transform.Find("InputAccountName").GetComponent<InputField>();
            _ifPassword = transform.Find("InputPassword").GetComponent<InputField>();
            _btnLogin = transform.Find("BtnLogin").GetComponent<Button>();
            _btnRegister = transform.Find("BtnRegister").GetComponent<Button>();
            _btnForgotPassword = transform.Find("BtnForgetPass").GetComponent<Button>();
            _btnBack = transform.Find("BtnBack").GetComponent<Button>();

            _btnLogin.onClick.AddListener(Login);
            _btnRegister.onClick.AddListener(Register);
            _btnForgotPassword.onClick.AddListener(ForgotPassword);
            _btnBack.onClick.AddListener(() => { gameObject.SetActive(false); });

            _isInit = true;
        }

        /// <summary>
        /// Login with the entered username and password.
        /// </summary>
        private void Login()
        {
            // The loading popup stays up until LoginSuccessed or LoginFailed hides it.
            PopupManager.Instance.ShowLoading(20);
            GameManager.Instance.Connector.Login(_ifUsername.text, _ifPassword.text, string.Empty,string.Empty, LoginSuccessed, LoginFailed);
        }

        /// <summary>
        /// Register this instance.
        /// </summary>
        private void Register()
        {
            LobbyManager.Instance.ShowRegister();
        }


        /// <summary>
        /// Forgot the password.
        /// </summary>
        private void ForgotPassword()
        {
            LobbyManager.Instance.ShowForgotPassword();
        }

        /// <summary>
        /// Logins the successed.
        /// </summary>
        /// <param name="accountInfo">Account info.</param>
        private void LoginSuccessed(AccountModel accountInfo)
        {
            // Marks the session as an email login before GameManager and LobbyManager are told of
            // the success.
            GameManager.Instance.LoginType = ELoginType.Email;
            PopupManager.Instance.HideLoading();
            PlayerPrefs.SetString("username", _ifUsername.text);
            // Only the username is remembered; the password is never kept on the device.
            PlayerPrefs.SetString("password", string.Empty);
            GameManager.AccountInfo = accountInfo;
            GameManager.Instance.OnLoginSuccess();
            LobbyManager.Instance.ShowLoginSuccess(accountInfo);
        }

        /// <summary>
        /// Logins the failed.
        /// </summary>
        /// <param name="errorMessage">Error message.</param>
        private void LoginFailed(string errorMessage)
        {
            PopupManager.Instance.HideLoading();
            PopupManager.Instance.ShowCommandMessage(errorMessage, null);
        }
    }
}
