/*
 * Drives the lobby's side menu: each button is wired once in Start. Buttons with a destination
 * hide the menu before asking LobbyManager to open the home lobby, tournament lobby, lucky wheel
 * or transaction log. Most other buttons only show a flash message. Logout hides the menu, logs
 * out through the connector and returns to the main lobby.
 */
using Assets.Scripts.Managers.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby
{
    public class UserActionManager : MonoBehaviour
    {
        public Button BtnBack;

        public Button BtnHome;
        public Button BtnTournament;
        public Button BtnLuckyWheel;
        public Button BtnXito;
        public Button BtnPoker;
        public Button BtnVip;
        public Button BtnAchievement;
        public Button BtnEvent;
        public Button BtnRank;
        public Button BtnTrans;
        public Button BtnAccount;
        public Button BtnSetting;
        public Button BtnInbox;
        public Button BtnSupport;
        public Button BtnShop;
        public Button BtnLogout;
        /// <summary>
        /// Listeners are added only in Start, so they are attached once for the object's lifetime
        /// and not again each time Show reactivates it.
        /// </summary>
        void Start()
        {
            BtnHome.onClick.AddListener(BackToHome);
            BtnTournament.onClick.AddListener(ShowTournament);
            BtnLuckyWheel.onClick.AddListener(ShowLuckyWheel);
            BtnBack.onClick.AddListener(Hide);
            BtnXito.onClick.AddListener(ShowCooming);
            BtnPoker.onClick.AddListener(ShowCooming);
            BtnVip.onClick.AddListener(ShowCooming);
            BtnAchievement.onClick.AddListener(ShowCooming);
            BtnEvent.onClick.AddListener(ShowCooming);
            BtnRank.onClick.AddListener(ShowCooming);
            BtnTrans.onClick.AddListener(ShowTransactionLog);
            BtnAccount.onClick.AddListener(ShowCooming);
            BtnSetting.onClick.AddListener(ShowCooming);
            BtnInbox.onClick.AddListener(ShowCooming);
            BtnSupport.onClick.AddListener(ShowCooming);
            BtnShop.onClick.AddListener(ShowCooming);
            BtnLogout.onClick.AddListener(DoLogout);
        }

        /// <summary>
        /// Hide runs first in each navigation method, so the menu is already closed when
        /// LobbyManager switches screens.
        /// </summary>
        void BackToHome()
        {
            Hide();
            LobbyManager.Instance.BackToMainLobby();
        }

        void ShowTournament()
        {
            Hide();
            LobbyManager.Instance.ShowLobbyTournament();
        }

        void ShowLuckyWheel()
        {
            Hide();
            LobbyManager.Instance.ShowLuckyWheel();
        }

        void ShowTransactionLog()
        {
            Hide();
            LobbyManager.Instance.ShowTransactionLog();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        void Hide()
        {
            gameObject.SetActive(false);
        }
        void ShowCooming()
        {
            PopupManager.Instance.ShowFlashMessage("Comming soon!");
        }

        /// <summary>
        /// Public so other code can log out through the menu; the main lobby is reopened after the
        /// connector's Logout call is made.
        /// </summary>
        public void DoLogout()
        {
            Hide();
            GameManager.Instance.Connector.Logout();
            LobbyManager.Instance.BackToMainLobby();
        }
    }
}
