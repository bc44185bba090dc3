/*
 * A singleton that owns the lobby screen and opens its popups on demand. After the common-asset
 * event fires, it builds the main lobby and header. Every other view is instantiated from a prefab
 * path the first time it is asked for, cached in a field, and reused on later calls. Views load
 * into one of two containers: the two game lobbies and the main lobby go under LobbyContainer, and
 * the rest go under PopupContainer. Callers must wait for the asset event before using any method
 * that touches the lobby controller or the header.
 */
using UnityEngine;
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Managers.Lobby.Common;
using Assets.Scripts.Managers.Lobby.Common.Shop;
using Assets.Scripts.Managers.Lobby.LuckyWheels;
using Assets.Scripts.Managers.Lobby.PokerLobby;
using Assets.Scripts.Managers.Lobby.TourLobby;
using Assets.Scripts.Models.Account;
using Assets.Scripts.Models.Poker;
using Assets.Scripts.Models.PokerTournament;

namespace Assets.Scripts.Managers.Lobby
{
    public class LobbyManager : BSingleton<LobbyManager>
    {
        /// <summary>
        /// Assigned in the Unity inspector. It must be set before the common-asset event fires,
        /// because every prefab load uses its transform as the parent.
        /// </summary>
        public GameObject LobbyContainer;
        public GameObject PopupContainer;

        /// <summary>
        /// These two fields hold plain GameObjects with no manager component, so ShowGuide and
        /// ShowRule open them by activating them rather than by calling Show.
        /// </summary>
        GameObject _popupGuide;
        GameObject _popupRule;

        /// <summary>
        /// This field and _headerManager stay null until OnLoadCommonAssetSuccess runs.
        /// BackToMainLobby, ShowLoginSuccess and ShowHeaderInChooseRoom use them without a null
        /// check.
        /// </summary>
        LobbyController _lobbyController;
        HeaderManager _headerManager;
        LoginManager _loginManager;
        RegisterManager _registerManager;
        ForgotPasswordManager _forgotPasswordManager;
        /// <summary>
        /// The daily bonus and the lucky wheel share a type but come from different prefabs, so
        /// each gets its own cached instance.
        /// </summary>
        LuckyWheelManager _dailyBonus;
        LuckyWheelManager _luckyWheelManager;
        LobbyTourManager _lobbyTourManager;
        PokerLobbyManager _lobbyPokerManager;
        UserActionManager _userActionManager;
        TransactionLogManager _transactionLogManager;
        ProfileManager _profileManager;
        UpdateNicknameManager _updateNicknameManager;
        ChangePassManager _changePassManager;
        PokerTourRoomDetail _tourRoomDetail;
        HistoryTourManager _historyTourManager;
        HistoryTourDetail _historyTourDetail;
        SecurityManager _securityManager;
        RankManager _rankManager;
        ShopManager _shopManager;
        /// <summary>
        /// One instance serves both ShowTourJackpot and ShowPokerJackpot. The second call reuses
        /// the first call's object and remaps it with the new data.
        /// </summary>
        JackpotHistoryManager _jackpotManager;

        /// <summary>
        /// The handlers are paired with the removals in OnDisable. Without that pairing,
        /// re-enabling the object would subscribe a second time, and a disabled manager would still
        /// receive the static events.
        /// </summary>
        private void OnEnable()
        {
            GameManager.LoadCommonAssetSuccess += OnLoadCommonAssetSuccess;
            GameManager.LoginSuccess += HandleLoginSuccess;
        }

        /// <summary>
        /// The truthiness check uses Unity's object test, so popups that were never opened, or were
        /// destroyed, are skipped instead of dereferenced.
        /// </summary>
        void HandleLoginSuccess()
        {
            if (_registerManager) _registerManager.Hide();
            if (_loginManager) _loginManager.Hide();
        }

        private void OnDisable()
        {
            GameManager.LoadCommonAssetSuccess -= OnLoadCommonAssetSuccess;
            GameManager.LoginSuccess -= HandleLoginSuccess;
        }

        private void OnLoadCommonAssetSuccess()
        {
            // The popup container is registered with PopupManager before any popup is created, so
            // flash messages and other popups have a parent from the start.
            PopupManager.Instance.SetContainer(PopupContainer.transform);
            // The main lobby lives in LobbyContainer, while the header goes under PopupContainer,
            // so the header sits in the same layer as the popups.
            _lobbyController = ResourceManager.Instance.LoadGameObject<LobbyController>(LobbyContainer.transform, "Lobby/PrebLobby");
            _lobbyController.Show();
            _headerManager = ResourceManager.Instance.LoadGameObject<HeaderManager>(PopupContainer.transform, "Lobby/PrebHeader", string.Empty);
        }

        /// <summary>
        /// This is the one lobby-controller call that tolerates being invoked before the asset
        /// event. It does nothing if the controller has not been created yet.
        /// </summary>
        public void GetTimeBonus()
        {
            if (_lobbyController)
            {
                _lobbyController.GetTimeBonus();
            }
        }

        /// <summary>
        /// Only the two game lobbies, the transaction log and the rank popup are hidden here.
        /// Profile, shop, history and any other open popups stay as they are.
        /// </summary>
        public void BackToMainLobby()
        {
            _lobbyController.Show();
            _headerManager.ShowUiInChooseRoom(false);
            if (_lobbyTourManager) _lobbyTourManager.Hide();
            if (_lobbyPokerManager) _lobbyPokerManager.Hide();
            if (_transactionLogManager) _transactionLogManager.Hide();
            if (_rankManager) _rankManager.Hide();
        }

        public void ShowLoginSuccess(AccountModel model)
        {
            _lobbyController.LoginSuccessed(model);
        }

        public void ShowLogin()
        {
            // This shows the pattern most Show methods follow: load once if the field is null,
            // move to the last sibling so Unity UI draws the popup above its earlier siblings,
            // then show it. Because Unity's == treats a destroyed object as null, a destroyed
            // popup is reloaded on the next call.
            if (_loginManager == null) _loginManager = ResourceManager.Instance.LoadGameObject<LoginManager>(PopupContainer.transform, "Lobby/PopupLoginEmail");
            _loginManager.transform.SetAsLastSibling();
            _loginManager.Show();
        }

        public void ShowRegister()
        {
            if (_registerManager == null) _registerManager = ResourceManager.Instance.LoadGameObject<RegisterManager>(PopupContainer.transform, "Lobby/PopupRegister");
            _registerManager.transform.SetAsLastSibling();
            _registerManager.Show();
        }

        public void ShowProfile()
        {
            if (_profileManager == null) _profileManager = ResourceManager.Instance.LoadGameObject<ProfileManager>(PopupContainer.transform, "Lobby/PopupProfile");
            _profileManager.transform.SetAsLastSibling();
            _profileManager.Show();
        }

        public void ShowUpdateNickname()
        {
            if (_updateNicknameManager == null) _updateNicknameManager = ResourceManager.Instance.LoadGameObject<UpdateNicknameManager>(PopupContainer.transform, "Lobby/PopupUpdateNickname");
            _updateNicknameManager.transform.SetAsLastSibling();
            _updateNicknameManager.Show();
        }

        public void ShowChangePass()
        {
            if (_changePassManager == null) _changePassManager = ResourceManager.Instance.LoadGameObject<ChangePassManager>(PopupContainer.transform, "Lobby/PopupChangePass");
            _changePassManager.transform.SetAsLastSibling();
            _changePassManager.Show();
        }

        public void ShowTourRoomDetail(TournamentInfoDetail info)
        {
            // The tour detail popup has no Show call here. MapRoomInfo receives the data and is
            // the only call made after loading.
            if (_tourRoomDetail == null) _tourRoomDetail = ResourceManager.Instance.LoadGameObject<PokerTourRoomDetail>(PopupContainer.transform, "Lobby/TourInfo");
            _tourRoomDetail.transform.SetAsLastSibling();
            _tourRoomDetail.MapRoomInfo(info);
        }

        public void ShowHistoryTourRoomDetail(long tourId)
        {
            if (_historyTourDetail == null) _historyTourDetail = ResourceManager.Instance.LoadGameObject<HistoryTourDetail>(PopupContainer.transform, "Lobby/PopupHistoryTourDetail");
            _historyTourDetail.transform.SetAsLastSibling();
            // The tour id goes straight to the popup's Show, which fills the popup from that id.
            _historyTourDetail.Show(tourId);
        }

        public void ShowHistoryTour()
        {
            if (_historyTourManager == null) _historyTourManager = ResourceManager.Instance.LoadGameObject<HistoryTourManager>(PopupContainer.transform, "Lobby/PopupHistoryTour");
            _historyTourManager.transform.SetAsLastSibling();
            _historyTourManager.Show();
        }

        public void ShowUserAction()
        {
            // Unlike most popups, this one is not moved to the last sibling. It keeps the position
            // it had when first loaded, so popups opened after it can draw over it. The daily
            // bonus, lucky wheel, transaction log and rank popups behave the same way.
            if (_userActionManager == null) _userActionManager = ResourceManager.Instance.LoadGameObject<UserActionManager>(PopupContainer.transform, "Common/PopupUserOption");
            _userActionManager.Show();
        }

        public void ShowHeaderInChooseRoom(bool isShow)
        {
            // This throws if called before the asset event has created the header.
            _headerManager.ShowUiInChooseRoom(isShow);
        }

        public void ShowDailyBonus()
        {
            if (_dailyBonus == null) _dailyBonus = ResourceManager.Instance.LoadGameObject<LuckyWheelManager>(PopupContainer.transform, "Lobby/DailyBonus");
            _dailyBonus.Show();
        }

        /// <summary>
        /// Signed-out players (EUserState.NotLogin) get a three-second flash message and nothing is
        /// loaded. The same gate guards both game lobbies.
        /// </summary>
        public void ShowLuckyWheel()
        {
            if (GameManager.Instance.UserState == Models.Enums.EUserState.NotLogin)
            {
                PopupManager.Instance.ShowFlashMessage("Bạn chưa đăng nhập, xin vui lòng thử lại.", 3f);
                return;
            }
            if (_luckyWheelManager == null) _luckyWheelManager = ResourceManager.Instance.LoadGameObject<LuckyWheelManager>(PopupContainer.transform, "Lobby/LuckyWheel");
            _luckyWheelManager.Show();
        }

        public void ShowTransactionLog()
        {
            if (_transactionLogManager == null) _transactionLogManager = ResourceManager.Instance.LoadGameObject<TransactionLogManager>(PopupContainer.transform, "Lobby/PopupTransactionLog");
            _transactionLogManager.Show();
        }

        public void ShowRank()
        {
            if (_rankManager == null) _rankManager = ResourceManager.Instance.LoadGameObject<RankManager>(PopupContainer.transform, "Lobby/PopupRank");
            _rankManager.Show();
        }

        public void ShowLobbyTournament()
        {
            if (GameManager.Instance.UserState == Models.Enums.EUserState.NotLogin)
            {
                PopupManager.Instance.ShowFlashMessage("Bạn chưa đăng nhập, xin vui lòng thử lại.", 3f);
                return;
            }
            // The tournament lobby is parented to LobbyContainer, not PopupContainer.
            // SetAsLastSibling therefore only orders it among lobby views, and it stays beneath
            // every popup.
            if (_lobbyTourManager == null) _lobbyTourManager = ResourceManager.Instance.LoadGameObject<LobbyTourManager>(LobbyContainer.transform, "Lobby/PopupListTour");
            _lobbyTourManager.transform.SetAsLastSibling();
            _lobbyTourManager.Show();
        }

        public void ShowLobbyPoker()
        {
            if (GameManager.Instance.UserState == Models.Enums.EUserState.NotLogin)
            {
                PopupManager.Instance.ShowFlashMessage("Bạn chưa đăng nhập, xin vui lòng thử lại.", 3f);
                return;
            }
            // Like the tournament lobby, the poker lobby sits in LobbyContainer. BackToMainLobby
            // hides it.
            if (_lobbyPokerManager == null) _lobbyPokerManager = ResourceManager.Instance.LoadGameObject<PokerLobbyManager>(LobbyContainer.transform, "Lobby/PopupPokerLobby");
            _lobbyPokerManager.transform.SetAsLastSibling();
            _lobbyPokerManager.Show();
        }

        public void ShowForgotPassword()
        {
            if (_forgotPasswordManager == null) _forgotPasswordManager = ResourceManager.Instance.LoadGameObject<ForgotPasswordManager>(PopupContainer.transform, "Lobby/PopupForgotPassword");
            _forgotPasswordManager.transform.SetAsLastSibling();
            _forgotPasswordManager.Show();
        }

        public void ShowSecurity()
        {
            if (_securityManager == null) _securityManager = ResourceManager.Instance.LoadGameObject<SecurityManager>(PopupContainer.transform, "Lobby/PopupSecurity");
            _securityManager.transform.SetAsLastSibling();
            _securityManager.Show();
        }

        /// <summary>
        /// isChip defaults to true and is passed through unchanged. Calling ShowShop() with no
        /// argument is the same as ShowShop(true).
        /// </summary>
        public void ShowShop(bool isChip = true)
        {
            if (_shopManager == null) _shopManager = ResourceManager.Instance.LoadGameObject<ShopManager>(PopupContainer.transform, "Lobby/PopupShop");
            _shopManager.transform.SetAsLastSibling();
            _shopManager.Show(isChip);
        }

        public void ShowTourJackpot(TourJackpotData jackpotData)
        {
            // This uses the same prefab path and the same field as ShowPokerJackpot, so whichever
            // method runs first creates the shared instance.
            if (_jackpotManager == null) _jackpotManager = ResourceManager.Instance.LoadGameObject<JackpotHistoryManager>(PopupContainer.transform, "Lobby/PopupStatistic");
            _jackpotManager.transform.SetAsLastSibling();
            _jackpotManager.MappingListJackpot(jackpotData);
        }

        public void ShowPokerJackpot(PokerJackpotData jackpotData)
        {
            if (_jackpotManager == null) _jackpotManager = ResourceManager.Instance.LoadGameObject<JackpotHistoryManager>(PopupContainer.transform, "Lobby/PopupStatistic");
            _jackpotManager.transform.SetAsLastSibling();
            _jackpotManager.MappingPokerJackpot(jackpotData);
        }

        public void ShowGuide()
        {
            // This overload returns a bare GameObject. If the popup deactivates itself when
            // closed, the cached reference stays valid and SetActive(true) reopens it without
            // reloading.
            if (_popupGuide == null) _popupGuide = ResourceManager.Instance.LoadGameObject(PopupContainer.transform, "Lobby/PopupGuide");
            _popupGuide.transform.SetAsLastSibling();
            _popupGuide.SetActive(true);
        }

        public void ShowRule()
        {
            if (_popupRule == null) _popupRule = ResourceManager.Instance.LoadGameObject(PopupContainer.transform, "Lobby/PopupRule");
            _popupRule.transform.SetAsLastSibling();
            _popupRule.SetActive(true);
        }
    }
}
