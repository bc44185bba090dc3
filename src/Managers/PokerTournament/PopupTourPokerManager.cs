/*
 * Drives the tournament table's popups and top-bar controls through one shared singleton instance.
 * Start wires each button to a handler, stops the music and picks which sound button to show from
 * the stored preference. BackToLobby restarts music, drops the chat registration and loads the
 * lobby scene; the back button, QuitGame and the fake-session shortcut all end there. The
 * end-of-tournament screens need SetTopPlayer to have stored a ranking list first: ShowTop3 and
 * ShowEndGame return without showing anything while it is null. Info and jackpot views are filled
 * by passing another manager's mapping method to the connector as its callback.
 */
using System.Collections.Generic;
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Managers.Lobby;
using Assets.Scripts.Managers.Lobby.Common;
using Assets.Scripts.Models.Account;
using Assets.Scripts.Models.PokerTournament;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.PokerTournament
{
    
    public class PopupTourPokerManager : BSingleton<PopupTourPokerManager>
    {
        #region Properties

        public GameObject PanelQuitGame;
        public GameObject PanelEndGameTop3;
        public GameObject PanelEndGame;
        public GameObject PanelLeaveGame;
        public GameObject PanelGuide;
        public GameObject PanelOption;
        public TourPokerInfoManager TourInfo;
        public TourPokerProfileManager ProfileManager;
        public JackpotHistoryManager JackpotHistoryManager;
        public List<Image> ImgAvtTop3;
        public List<Text> TxtUsernameTop3;
        public List<Text> TxtPrizeTop3;
        public Text TxtTourId;
        public Button BtnRoomInfo;
        public Button BtnBack;
        public Button BtnOption;
        public Button BtnJackpot;
        public Button BtnGuide;
        public Button BtnStand;
        public Button BtnSoundOn;
        public Button BtnSoundOff;
        public Text TxtPosition;
        public Text TxtTouridEndGame;

        /// <summary>
        /// Rankings stored by SetTopPlayer; null until then, which is what turns ShowTop3 and
        /// ShowEndGame into no-ops.
        /// </summary>
        private List<Ranking> _listRanking;

        #endregion
        #region MonoBehavior
        
        // Use this for initialization
        private void Start()
        {
            BtnRoomInfo.onClick.AddListener(ShowTourInfo);
            BtnBack.onClick.AddListener(BackToLobby);
            BtnJackpot.onClick.AddListener( ShowJackpot);
            BtnOption.onClick.AddListener(ShowOption);
            BtnGuide.onClick.AddListener(ShowGuide);
            BtnSoundOn.onClick.AddListener(()=>  TurnSound(true));
            BtnSoundOff.onClick.AddListener(()=>  TurnSound(false));
            SoundManager.Instance.StopMusic();
            
            // Exactly one of the two sound buttons is visible: BtnSoundOff when the stored
            // preference equals "1", BtnSoundOn otherwise.
            BtnSoundOn.gameObject.SetActive(PlayerPrefs.GetString("isSoundOn") != "1");
            BtnSoundOff.gameObject.SetActive(PlayerPrefs.GetString("isSoundOn") == "1");
            // The stand button starts disabled but already has its handler, so it opens the quit
            // popup as soon as it is enabled.
            Utils.Disable(BtnStand);
            BtnStand.onClick.AddListener(ShowPopupQuitGame);
        }

        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable keeps the static event from calling
            // into this popup while it is disabled or after it is destroyed.
            HeaderManager.OnChangeMusic += HandleSound;
        }

        private void OnDisable()
        {
            HeaderManager.OnChangeMusic -= HandleSound;
        }
        
        #endregion
        #region Logic
        
        private void ShowJackpot()
        {
            GameManager.Instance.Connector.GetJackPotHistoryTour(1, 100,  JackpotHistoryManager.MappingListJackpot);
        }

        public void SetTopPlayer(List<Ranking> rankings)
        {
            // Sorts the caller's list in place by Ranking's own comparison and keeps a reference
            // to that list, not a copy; index 0 later supplies the tournament ID and indices 0 to
            // 2 the podium.
            rankings.Sort();
            _listRanking = rankings;
        }

        public void ShowTourInfo()
        {
            GameManager.Instance.Connector.GetTournamentInfo(TourPokerManager.Instance.Session.TournamentID,
                TourInfo.MappingTourInfo);
        }

        private void ShowGuide()
        {
            // Toggles on activeInHierarchy, so a guide panel under an inactive parent counts as
            // hidden and is set active.
            PanelGuide.SetActive(!PanelGuide.activeInHierarchy);
        }

        private void ShowOption()
        {
            SoundManager.Instance.PlayMenuClick();
            PanelOption.SetActive(!PanelOption.activeInHierarchy);

        }

        public void ShowProfile(ProfileModel profile, AccountModel accountModel)
        {
            if (profile == null) return;
            ProfileManager.ShowProfile(profile,accountModel);
        }

        public void ShowLeaveGame()
        {
            HideOption();
            PanelLeaveGame.SetActive(true);
        }

        public void QuitGame()
        {
            // Tells the hub the player is leaving before the lobby scene is loaded.
            TourPokerManager.Instance.Hub.RegisterLeave();
            BackToLobby();
        }

        public void ShowPopupQuitGame()
        {
            HideOption();
            // Fake sessions skip the confirmation panel and go straight back to the lobby, without
            // RegisterLeave being sent.
            if (TourPokerManager.Instance.Session.IsFake)
            {
                BackToLobby();
                return;
            }

            PanelQuitGame.SetActive(true);
        }

        public void BackToLobby()
        {
            SoundManager.Instance.PlayLeaveRoom();
            // Restarts the music that Start stopped on entering the table, and unregisters chat
            // before the lobby scene replaces this one.
            SoundManager.Instance.PlayMusic();
            TourPokerManager.Instance.UnRegisterChat();
            PopupManager.Instance.LoadScene("LobbyScene");
        }

        public void ShowTop3()
        {
            if (_listRanking == null)
                return;
            TxtTourId.text = "(#" + _listRanking[0].TournamentID + ")";
            // Reads the first three rankings, so the sorted list and each of the three podium UI
            // lists must hold at least three entries when this runs.
            for (int i = 0; i < 3; i++)
            {
                ImgAvtTop3[i].sprite = ResourceManager.Instance.GetAvatar(_listRanking[i].AvatarID);
                TxtUsernameTop3[i].text = _listRanking[i].Nickname;
                TxtPrizeTop3[i].text = Utils.NumberGroup(_listRanking[i].PrizeValue);
            }

            PanelEndGameTop3.SetActive(true);
            
            SoundManager.Instance.PlayJackpot();
        }

        public void ShowEndGame()
        {
            if (_listRanking == null)
                return;
            TxtTouridEndGame.text = "KẾT THÚC GIẢI ĐẤU (#" + _listRanking[0].TournamentID + ")";
            // Shows the local player's rank over the number of ranked players, matched by
            // AccountID; rank 4 in a list of 9 gives "4/9".
            TxtPosition.text = _listRanking.Find(x => x.AccountID == GameManager.AccountInfo.AccountID).Rank + "/" +
                               _listRanking.Count;
            PanelEndGame.SetActive(true);
        }

        /// <summary>
        /// The header's music event is negated before it reaches SoundManager, as in TurnSound, but
        /// the popup's two sound buttons are not swapped here.
        /// </summary>
        private void HandleSound(bool isOn)
        {
            SoundManager.Instance.TurnSound(!isOn);
        }

        private void TurnSound(bool isOn)
        {
            // BtnSoundOn calls this with true: SoundManager receives false, BtnSoundOn hides and
            // BtnSoundOff shows. BtnSoundOff does the reverse, so the visible button always swaps.
            SoundManager.Instance.TurnSound(!isOn);
            BtnSoundOn.gameObject.SetActive(!isOn);
            BtnSoundOff.gameObject.SetActive(isOn);
        }

        private void HideOption()
        {
            PanelOption.SetActive(false);
        }

        #endregion

        
    }
}
