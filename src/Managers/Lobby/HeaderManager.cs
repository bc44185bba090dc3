/*
 * Drives the lobby header. It finds its UI by hierarchy path in Awake and wires button clicks to
 * LobbyManager popups and to local handlers. It shows or hides the logged-in container in response
 * to GameManager's static login, logout and account-update events. Account data from
 * GameManager.AccountInfo fills the nickname, balances, VIP image and avatars. Music and sound
 * choices are saved in PlayerPrefs as "1" or "0" and announced through two static events. While
 * the choose-room view is shown, the jackpot figure is polled through the connector every 30
 * seconds.
 */
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Models.Enums;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby
{
    public class HeaderManager : MonoBehaviour
    {
        #region Components
        /// <summary>
        /// Game object contain after login objects.
        /// </summary>
        private GameObject _objAfterLogin;
        /// <summary>
        /// Points at the PanelSetting/Bg child, not the PanelSetting root, so opening and closing
        /// the menu toggles only that background object and what it holds.
        /// </summary>
        private GameObject _panelSetting;
        /// <summary>
        /// Same GameObject as _btnJackpot; it is shown only when the current game is Poker.
        /// </summary>
        private GameObject _jackpot;
        /// <summary>
        /// Same GameObject as _btnJackpotTour; it is shown only when the current game is
        /// PokerTournament.
        /// </summary>
        private GameObject _jackpotTour;
        #endregion

        #region Component Management
        /// <summary>
        /// The lobby group and the choose-room group are switched against each other by
        /// ShowUiInChooseRoom.
        /// </summary>
        private GameObject _uiInLobby;
        private GameObject _uiInChooseRoom;
        #endregion

        #region UI components
        /// <summary>
        /// Button show popup profile.
        /// </summary>
        private Button _btnAvatar;
        /// <summary>
        /// Button show popup vip.
        /// </summary>
        private Button _btnVip;
        /// <summary>
        /// Button show popup setting.
        /// </summary>
        private Button _btnSetting;
        /// <summary>
        /// Button logout.
        /// </summary>
        private Button _btnLogOut;
        /// <summary>
        /// Button change password.
        /// </summary>
        private Button _btnChangePass;
        /// <summary>
        /// Button sound on.
        /// </summary>
        private Button _btnSoundOn;
        /// <summary>
        /// Button sound off.
        /// </summary>
        private Button _btnSoundOff;
        /// <summary>
        /// Button music on.
        /// </summary>
        private Button _btnMusicOn;
        /// <summary>
        /// Button music off.
        /// </summary>
        private Button _btnMusicOff;
        /// <summary>
        /// Button guide.
        /// </summary>
        private Button _btnGuide;
        /// <summary>
        /// Button history.
        /// </summary>
        private Button _btnHistory;
        /// <summary>
        /// Button rules.
        /// </summary>
        private Button _btnRule;
        /// <summary>
        /// Button security. 
        /// </summary>
        private Button _btnSecurity;
        /// <summary>
        /// Button private.
        /// </summary>
        private Button _btnPrivate;
        /// <summary>
        /// Button contact.
        /// </summary>
        private Button _btnContact;
        /// <summary>
        /// Button add chip in lobby.
        /// </summary>
        private Button _btnAddChip;
        /// <summary>
        /// Add-chip button in the choose-room group; it opens the same shop tab as _btnAddChip.
        /// </summary>
        private Button _btnAddChipChooseRoom;
        /// <summary>
        /// Button add gold in lobby.
        /// </summary>
        private Button _btnAddGold;
        private Button _btnJackpot;
        private Button _btnJackpotTour;
        /// <summary>
        /// Both avatar images receive the same sprite in HandleUpdateAccountSuccess.
        /// </summary>
        private Image _avatar;
        private Image _avatarSetting;
        /// <summary>
        /// Image on the same object as _btnVip; its sprite is chosen by the account level.
        /// </summary>
        private Image _imgVip;
        private Text _txtNickname;
        private Text _txtNicknameSetting;
        private TextNumberHelper _txtGem;
        private TextNumberHelper _txtCoin;
        private TextNumberHelper _txtGemChooseRoom;
        private TextNumberHelper _txtJackpot;
        private TextNumberHelper _txtJackpotTour;
        #endregion
        #region Events
        public delegate void EventChangeSound(bool isOn);

        /// <summary>
        /// Static, so handlers stay attached independently of any HeaderManager instance. It is
        /// fired whenever TurnSound runs, including from Start and ShowMenu, not only on a button
        /// press.
        /// </summary>
        public static event EventChangeSound OnChangeSound;

        public delegate void EventChangeMusic(bool isOn);

        /// <summary>
        /// Fired from TurnMusic on the same occasions; it is null when nothing has subscribed,
        /// which TurnMusic checks before invoking.
        /// </summary>
        public static event EventChangeMusic OnChangeMusic;

        #endregion
        #region Unity Methods

        /// <summary>
        /// Unity calls Awake before OnEnable and Start, so Init fills every field before CheckLogin
        /// and the settings code read them.
        /// </summary>
        private void Awake()
        {
            Init();
        }

        private void Start()
        {
            // Wired in Start next to the first HideSetting, so the menu starts closed whatever its
            // state in the prefab.
            _btnSetting.onClick.AddListener(ShowMenu);
            HideSetting();

            // Start play background music.
            SoundManager.Instance.PlayMusic();

            //Check if player pref is null set music and sound default is on.
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("isMusicOn")))
            {
                // Writes "1" to both keys, so later runs take the else branch.
                TurnMusic(true);
                TurnSound(true);
            }
            else
            {
                // Once a music choice is saved, the sound key is read on its own. A missing or
                // unexpected value there is not equal to "1", so sound is turned off.
                TurnSound(PlayerPrefs.GetString("isSoundOn") == "1");
                TurnMusic(PlayerPrefs.GetString("isMusicOn") == "1");
            }
        }

        private void OnEnable()
        {
            // Subscribed on every enable and removed in OnDisable, so a disabled header ignores
            // login changes. State missed in the meantime is caught up by CheckLogin below.
            GameManager.LoginSuccess += OnLoginSuccess;
            GameManager.LogoutSuccess += OnLogoutSuccess;
            GameManager.UpdateAccountSuccess += HandleUpdateAccountSuccess;


            CheckLogin();
        }

        private void OnDisable()
        {
            GameManager.LoginSuccess -= OnLoginSuccess;
            GameManager.LogoutSuccess -= OnLogoutSuccess;
            GameManager.UpdateAccountSuccess -= HandleUpdateAccountSuccess;
        }
        #endregion

        private void ShowMenu()
        {
            _panelSetting.SetActive(true);
            // Security and change-password are offered only to email logins. For other login types
            // the security button is hidden, and change-password stays visible but disabled.
            _btnSecurity.gameObject.SetActive(GameManager.Instance.LoginType == ELoginType.Email);
            if (GameManager.Instance.LoginType == ELoginType.Email)
                _btnChangePass.Enable();
            else
                _btnChangePass.Disable();
            // Re-applies the saved choices so the on/off buttons match PlayerPrefs each time the
            // menu opens. This also re-saves both values and fires OnChangeMusic and OnChangeSound
            // again.
            TurnMusic(PlayerPrefs.GetString("isMusicOn", string.Empty) == "1");
            TurnSound(PlayerPrefs.GetString("isSoundOn", string.Empty) == "1");
        }

        /// <summary>
        /// Init UI components.
        /// </summary>
        private void Init()
        {
            // Every lookup below uses a fixed child path. Find returns null when a name does not
            // match, and the following gameObject or GetComponent call then throws, so the prefab
            // hierarchy must keep these names.
            _objAfterLogin = transform.Find("Container").gameObject;
            _panelSetting = _objAfterLogin.transform.Find("PanelSetting/Bg").gameObject;

            _uiInLobby = _objAfterLogin.transform.Find("UIInLobby").gameObject;
            _uiInChooseRoom = _objAfterLogin.transform.Find("UIInChooseRoom").gameObject;
            // These are the same objects that _btnJackpot and _btnJackpotTour are read from below.
            _jackpot = _uiInChooseRoom.transform.Find("BtnJackpot").gameObject;
            _jackpotTour = _uiInChooseRoom.transform.Find("BtnJackpotTour").gameObject;

            _btnAvatar = _uiInLobby.transform.Find("BtnProfile").GetComponent<Button>();
            _btnVip = _uiInLobby.transform.Find("Info/BtnVip").GetComponent<Button>();
            _btnSetting = _objAfterLogin.transform.Find("BtnSetting").GetComponent<Button>();
            _btnLogOut = _panelSetting.transform.Find("BtnLogout").GetComponent<Button>();
            _btnChangePass = _panelSetting.transform.Find("Content/BtnChangePass").GetComponent<Button>();
            _btnSecurity = _panelSetting.transform.Find("Content/BtnSecurity").GetComponent<Button>();
            _btnSoundOn = _panelSetting.transform.Find("Content/Sound/Sound/BtnOn").GetComponent<Button>();
            _btnSoundOff = _panelSetting.transform.Find("Content/Sound/Sound/BtnOff").GetComponent<Button>();
            _btnMusicOn = _panelSetting.transform.Find("Content/Sound/Music/BtnOn").GetComponent<Button>();
            _btnMusicOff = _panelSetting.transform.Find("Content/Sound/Music/BtnOff").GetComponent<Button>();
            _btnGuide = _panelSetting.transform.Find("Content/Option/BtnGuide").GetComponent<Button>();
            _btnHistory = _panelSetting.transform.Find("Content/Option/BtnHistory").GetComponent<Button>();
            _btnRule = _panelSetting.transform.Find("Content/Option/BtnRule").GetComponent<Button>();
            _btnPrivate = _panelSetting.transform.Find("Content/Option/BtnPrivate").GetComponent<Button>();
            _btnContact = _panelSetting.transform.Find("Content/Option/BtnContact").GetComponent<Button>();
            _btnAddChip = _uiInLobby.transform.Find("Info/BgXX/BtnAddXX").GetComponent<Button>();
            _btnAddGold = _uiInLobby.transform.Find("Info/BgGold/BtnAddGold").GetComponent<Button>();
            _btnAddChipChooseRoom = _uiInChooseRoom.transform.Find("BgXX/BtnAddXX").GetComponent<Button>();
            _btnJackpot = _uiInChooseRoom.transform.Find("BtnJackpot").GetComponent<Button>();
            _btnJackpotTour = _uiInChooseRoom.transform.Find("BtnJackpotTour").GetComponent<Button>();

            _txtNickname = _uiInLobby.transform.Find("Info/BgName/TxtName").GetComponent<Text>();
            _txtJackpot = _jackpot.transform.Find("Text").GetComponent<TextNumberHelper>();
            _txtJackpotTour = _jackpotTour.transform.Find("Text").GetComponent<TextNumberHelper>();
            _txtGem = _uiInLobby.transform.Find("Info/BgXX/TxtXXBalance").GetComponent<TextNumberHelper>();
            _txtCoin = _uiInLobby.transform.Find("Info/BgGold/TxtGoldBalance").GetComponent<TextNumberHelper>();
            _txtNicknameSetting = _btnLogOut.transform.Find("TxtNickname").GetComponent<Text>();
            _txtGemChooseRoom = _uiInChooseRoom.transform.Find("BgXX/TxtXXBalance").GetComponent<TextNumberHelper>();

            _avatar = _btnAvatar.transform.Find("ImgAvatar").GetComponent<Image>();
            _avatarSetting = _btnLogOut.transform.Find("AvatarMask/Avatar").GetComponent<Image>();
            _imgVip = _uiInLobby.transform.Find("Info/BtnVip").GetComponent<Image>();

            // The method group reads LobbyManager.Instance now, during Awake, so that instance
            // must already exist. The lambdas below read it only when clicked.
            _btnAvatar.onClick.AddListener(LobbyManager.Instance.ShowProfile);
            _btnLogOut.onClick.AddListener(Logout);
            _btnChangePass.onClick.AddListener(ChangePass);
            _btnSecurity.onClick.AddListener(ShowSecurity);

            // Each On button turns its setting on and each Off button turns it off; TurnMusic and
            // TurnSound then swap which button of the pair is visible.
            _btnMusicOn.onClick.AddListener(() => { TurnMusic(true); });
            _btnMusicOff.onClick.AddListener(() => { TurnMusic(false); });
            _btnSoundOff.onClick.AddListener(() => { TurnSound(false); });
            _btnSoundOn.onClick.AddListener(() => { TurnSound(true); });

            _btnGuide.onClick.AddListener(ShowGuide);
            _btnHistory.onClick.AddListener(ShowHistory);
            _btnRule.onClick.AddListener(ShowRule);
            _btnPrivate.onClick.AddListener(ShowPrivate);
            _btnContact.onClick.AddListener(ShowContact);
            _btnVip.onClick.AddListener(() =>
            {
                // The VIP button only shows a three-second flash message keyed CommingSoon.
                PopupManager.Instance.ShowFlashMessage("CommingSoon", 3f);
            });
            // ShowShop(true) serves both add-chip buttons, and ShowShop(false) serves the add-gold
            // button.
            _btnAddChip.onClick.AddListener(() =>
            {
                LobbyManager.Instance.ShowShop(true);
            });
            _btnAddChipChooseRoom.onClick.AddListener(() =>
            {
                LobbyManager.Instance.ShowShop(true);
            });
            _btnAddGold.onClick.AddListener(() =>
            {
                LobbyManager.Instance.ShowShop(false);
            });
            _btnJackpot.onClick.AddListener(ShowJackpotPoker);
            _btnJackpotTour.onClick.AddListener(ShowJackpotTour);
        }
        #region Event
        private void OnLogoutSuccess()
        {
            // Only hides the container; the logged-in UI comes back through OnLoginSuccess when
            // LoginSuccess fires again.
            _objAfterLogin.SetActive(false);
        }

        #endregion

        #region Login_UI
        private void CheckLogin()
        {
            // Any state above NotLogin counts as logged in.
            if (GameManager.Instance.UserState > EUserState.NotLogin)
            {
                // Covers a header enabled after login has already happened, when the LoginSuccess
                // event has already fired and cannot reach this object.
                OnLoginSuccess();
                GameManager.Instance.Connector.GetAccountBalance();
            }
            else
            {
                _objAfterLogin.SetActive(false);
            }
        }

        private void OnLoginSuccess()
        {
            // Shows the container and sends three requests: the daily lucky-wheel turn (whose
            // callback opens the daily bonus), the account balance, and the time bonus. The
            // displayed values are written only by HandleUpdateAccountSuccess.
            _objAfterLogin.SetActive(true);
            GameManager.Instance.Connector.GetLuckyWheelDailyTurn(() => LobbyManager.Instance.ShowDailyBonus());
            GameManager.Instance.Connector.GetAccountBalance();
            LobbyManager.Instance.GetTimeBonus();
        }

        private void HandleUpdateAccountSuccess()
        {
            // Reads from GameManager.AccountInfo rather than from event arguments, so it shows
            // whatever that object holds when the event fires.
            var accountInfo = GameManager.AccountInfo;
            _txtNickname.text = accountInfo.Nickname;
            _txtGem.IncreaseTo(accountInfo.CoinBalance);
            _txtCoin.SetTo(accountInfo.GoldBalance);
            // Level 1 maps to index 0. A level of 0, or one past the end of VipSprite, throws
            // here, and the fields below are then left unchanged.
            _imgVip.sprite = GameManager.Instance.VipSprite[GameManager.AccountInfo.Level - 1];
            // activeInHierarchy is false while the choose-room group or any parent is hidden;
            // ShowUiInChooseRoom refreshes this value when the group is shown.
            if (_txtGemChooseRoom.gameObject.activeInHierarchy)
                _txtGemChooseRoom.IncreaseTo(accountInfo.CoinBalance);
            // The Facebook picture is only stored on GameManager; the header images below use the
            // sprite that ResourceManager returns for accountInfo.Avatar.
            if (FB.IsLoggedIn)
                FacebookManager.Instance.GetAvatar(accountInfo.AvatarID, (spr) => { GameManager.Instance.AvatarFacebook = spr; });
            _avatar.sprite = ResourceManager.Instance.GetAvatar(accountInfo.Avatar);
            _avatarSetting.sprite = _avatar.sprite;
            _txtNicknameSetting.text = accountInfo.Nickname;
        }

        #endregion

        private void GetJackpot()
        {
            // Called only through InvokeRepeating by name, so renaming this method silently stops
            // polling. Any game other than Poker requests the tournament jackpot.
            if (GameManager.Instance.CurGame == EGame.Poker)
            {
                GameManager.Instance.Connector.GetJackpotPoker((response) =>
                {
                    // Unity's overloaded bool test is false once the component is destroyed, which
                    // covers a reply arriving after the header is gone.
                    if (_txtJackpot)
                        _txtJackpot.IncreaseTo(response);
                });
            }
            else
            {
                GameManager.Instance.Connector.GetJackpotPokerTour((response) =>
                {
                    if (_txtJackpotTour)
                        _txtJackpotTour.IncreaseTo(response);
                });
            }
        }

        public void ShowUiInChooseRoom(bool isShow)
        {
            _uiInChooseRoom.SetActive(isShow);
            _uiInLobby.SetActive(!isShow);
            // One jackpot button is shown for Poker or for PokerTournament; for any other game
            // both are hidden.
            _jackpot.SetActive(GameManager.Instance.CurGame == EGame.Poker);
            _jackpotTour.SetActive(GameManager.Instance.CurGame == EGame.PokerTournament);
            // Tested after the SetActive calls above, so it passes only when isShow is true and
            // the group's parents are active.
            if (_txtGemChooseRoom.gameObject.activeInHierarchy)
                _txtGemChooseRoom.IncreaseTo(GameManager.AccountInfo.CoinBalance);
            // With isShow true, GetJackpot runs at once and then every 30 seconds until a call
            // with false cancels it.
            if (isShow)
                InvokeRepeating("GetJackpot", 0f, 30);
            else
                CancelInvoke("GetJackpot");
        }

        /// <summary>
        /// Logout
        /// </summary>
        private void Logout()
        {
            HideSetting();
            // Facebook sessions log out through FacebookManager, other sessions through the
            // connector. The container is hidden later by OnLogoutSuccess, not here.
            if (FB.IsLoggedIn)
                FacebookManager.Instance.CallFBLogout();
            else
                GameManager.Instance.Connector.Logout();
        }

        /// <summary>
        /// Change Password
        /// </summary>
        private void ChangePass()
        {
            HideSetting();
            LobbyManager.Instance.ShowChangePass();
        }

        /// <summary>
        /// Show Two Factor Authentication
        /// </summary>
        private void ShowSecurity()
        {
            HideSetting();
            LobbyManager.Instance.ShowSecurity();
        }

        /// <summary>
        /// Turn background music on or off and save the choice.
        /// </summary>
        /// <param name="isTurnOn">On or off audio.</param>
        private void TurnMusic(bool isTurnOn)
        {
            // The visible button is the one that switches to the other state: with music on, only
            // Off is shown.
            _btnMusicOn.gameObject.SetActive(!isTurnOn);
            _btnMusicOff.gameObject.SetActive(isTurnOn);
            // Saved as "1" or "0"; Start and ShowMenu treat only "1" as on.
            PlayerPrefs.SetString("isMusicOn", isTurnOn ? "1" : "0");
            if (OnChangeMusic != null)
                OnChangeMusic.Invoke(!isTurnOn);
        }
        /// <summary>
        /// Turn sound effects on or off and save the choice.
        /// </summary>
        /// <param name="isTurnOn">On or off audio.</param>
        private void TurnSound(bool isTurnOn)
        {
            // Same scheme as TurnMusic, under the isSoundOn key.
            _btnSoundOn.gameObject.SetActive(!isTurnOn);
            _btnSoundOff.gameObject.SetActive(isTurnOn);
            PlayerPrefs.SetString("isSoundOn", isTurnOn ? "1" : "0");
            if (OnChangeSound != null)
                OnChangeSound.Invoke(!isTurnOn);
        }

        /// <summary>
        /// Show guide popup.
        /// </summary>
        private void ShowGuide()
        {
            // Every option button closes the settings panel before opening its popup.
            HideSetting();
            LobbyManager.Instance.ShowGuide();
        }
        /// <summary>
        /// Show transaction log popup.
        /// </summary>
        private void ShowHistory()
        {
            HideSetting();
            LobbyManager.Instance.ShowTransactionLog();
        }
        /// <summary>
        /// Show rules popup.
        /// </summary>
        private void ShowRule()
        {
            HideSetting();
            LobbyManager.Instance.ShowRule();
        }
        /// <summary>
        /// Show private policy popup.
        /// </summary>
        private void ShowPrivate()
        {
            HideSetting();
            LobbyManager.Instance.ShowRule();
        }
        /// <summary>
        /// Hide the settings panel.
        /// </summary>
        private void ShowContact()
        {
            HideSetting();
        }
        /// <summary>
        /// Deactivates only the PanelSetting/Bg object; ShowMenu is the one place that reopens it.
        /// </summary>
        private void HideSetting()
        {
            _panelSetting.SetActive(false);
        }

        private void ShowJackpotPoker()
        {
            // The arguments 1 and 100 are passed as given. The result goes to
            // ShowPokerJackpot.
            GameManager.Instance.Connector.GetJackPotHistoryPoker((int)EGame.Poker, 1, 100, LobbyManager.Instance.ShowPokerJackpot);
        }

        /// <summary>
        /// Mirrors ShowJackpotPoker for the tournament history, but passes no game id.
        /// </summary>
        private void ShowJackpotTour()
        {
            GameManager.Instance.Connector.GetJackPotHistoryTour(1, 100, LobbyManager.Instance.ShowTourJackpot);
        }
    }

}
