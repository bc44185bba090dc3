/*
 * Shows the detail panel for one poker tournament and lets the player register, rebuy or join it.
 * MapRoomInfo is the entry point: it fills the labels from a TournamentInfoDetail, picks which
 * action button to show from the account's registration status, and starts two requests whose
 * callbacks fill the chip figures, the next-blind timer and the cached player and table lists.
 * Four tab toggles switch between the info, prize, table and player panels, and the prize, player
 * and table tabs read those cached lists. Joining goes through PokerTourHub: Init is called, then
 * a one-shot OnInitSuccess handler starts the session.
 */
using System.Collections.Generic;
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Models.PokerTournament;
using Common.Models.ConfigGame;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.TourLobby
{
    public class PokerTourRoomDetail : MonoBehaviour
    {
        public long TournamentId;
        public ETourType TourType;
        public Text TxtFund;
        public Text TxtMyStatus;
        public Text TxtStartTimer;
        public Text TxtFee;
        public Text TxtNumberPlayer;
        public Text TxtCurBlind;
        public Text TxtNextTimeBlind;
        public Text TxtNextBlind;
        public Text TxtBlindTime;
        public Text TxtMaxChip;
        public Text TxtMinChip;
        public Text TxtTotalChip;
        public Text TxtStartChip;
        public Text TxtNumRebuy;
        public Text TxtCurAnte;
        public Text TxtNextAnte;
        public Text TxtLateRegister;
        public Text TxtTitle;

        public Button BtnRegister;
        public Button BtnRebuy;
        public Button BtnJoinTable;
        public Button BtnRegisted;
        public Button BtnBack;

        public Toggle TgInfo;
        public Toggle TgPrize;
        public Toggle TgTable;
        public Toggle TgPlayer;

        public GameObject PanelInfo;
        public GameObject PanelPrize;
        public GameObject PanelTable;
        public GameObject PanelPlayer;

        public TourPlayerScrollView TourPlayerScrollView;
        public TourPrizeScrollView TourPrizeScrollView;
        public TourTableScrollView TourTableScrollView;

        /// <summary>
        /// Cached results of the last detail and list requests; the tab methods read them, so they
        /// may still be null before the callbacks arrive.
        /// </summary>
        private TournamentInfoDetail _roomInfo;
        private PokerTopPlayer _topPlayer;
        private List<PokerTableModel> _tableInfo;

        // Lifecycle Cycles
        void Start()
        {
            BtnBack.onClick.AddListener(Hide);
            // Each tab handler acts only when its toggle turns on, so the toggle being switched
            // off does nothing and the newly selected tab sets the panels.
            TgInfo.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    ShowInfo();
                }
            });
            TgPrize.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    ShowPrize();
                }
            });
            TgTable.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    ShowTable();
                }
            });
            TgPlayer.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    ShowPlayer();
                }
            });
            TgInfo.isOn = true;
        }

        /// <summary>
        /// Removes the join handler so a hub init started from this panel doesn't run OnInitSuccess
        /// after the panel is deactivated.
        /// </summary>
        void OnDisable()
        {
            GameManager.Instance.PokerTourHub.OnInitSuccess -= OnInitSuccess;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Also used as the refresh callback after registering, so every label and button is
        /// rewritten from the new data on each call.
        /// </summary>
        public void MapRoomInfo(TournamentInfoDetail roomInfo)
        {
            PopupManager.Instance.HideLoading();
            _roomInfo = roomInfo;
            // The hub's error flag is consumed here: it is reset, so only the next detail load
            // after an error is rejected.
            if (GameManager.Instance.PokerTourHub.TourHasError || _roomInfo == null)
            {
                gameObject.SetActive(false);
                GameManager.Instance.PokerTourHub.TourHasError = false;
                return;
            }
            gameObject.SetActive(true);
            TournamentId = _roomInfo.TourInfo.TournamentID;
            TxtTitle.text = "TOUR #" + TournamentId;
            TourType = _roomInfo.TourInfo.RoomID;
            // Prize fund is the fee times the entry count, e.g. PrizeValue 50,000 with 20 entries
            // shows 1,000,000.
            TxtFund.text = Utils.NumberGroup(_roomInfo.TourInfo.PrizeValue * _roomInfo.TourInfo.Entry);
            TxtStartTimer.text = _roomInfo.TourInfo.StartTime.Hour + "h:" + _roomInfo.TourInfo.StartTime.ToString("mm") + " " + _roomInfo.TourInfo.StartTime.ToString("dd/MM");
            TxtFee.text = Utils.NumberShort(_roomInfo.TourInfo.PrizeValue);
            TxtNumberPlayer.text = _roomInfo.TourInfo.Entry.ToString();
            TxtCurBlind.text = _roomInfo.Level.SmallBlind + "/" + _roomInfo.Level.BigBlind;
            TxtNextBlind.text = _roomInfo.NextLevel.SmallBlind + "/" + _roomInfo.NextLevel.BigBlind;
            TxtStartChip.text = Utils.NumberGroup(_roomInfo.TourInfo.Chips);
            // Remaining rebuys are 2 minus the account's entries, e.g. 1 entry shows 1; the
            // ExpizeTime case in CheckRoomStatus overwrites this label, so it must be set before
            // that call.
            TxtNumRebuy.text = (2 - _roomInfo.Account.Entry) + " lượt";
            TxtCurAnte.text = Utils.NumberGroup( _roomInfo.Level.Ante);
            TxtNextAnte.text = Utils.NumberGroup(_roomInfo.NextLevel.Ante);
            // Seconds are divided by 60 for display, e.g. 180 shows 3min.
            TxtLateRegister.text = (_roomInfo.TourInfo.RemainCloseTime / 60) + "min";
            CheckRoomStatus(_roomInfo.TourInfo.Status, _roomInfo.TourInfo.AccountStatus);
            GameManager.Instance.Connector.GetTopPlayerPoker(_roomInfo.TourInfo.TournamentID, MappingTopPlayer, false, 1, 100);
            GameManager.Instance.Connector.GetPokerTables(_roomInfo.TourInfo.TournamentID, MappingTableInfo);
            // Setting isOn to a value it already has raises no onValueChanged event, so ShowInfo
            // is also called directly to make sure the info panel is the one visible.
            TgInfo.isOn = true;
            ShowInfo();
        }

        /// <summary>
        /// Callback for GetTopPlayerPoker; it sets the max, min and total chip labels.
        /// </summary>
        void MappingTopPlayer(PokerTopPlayer topPlayers)
        {
            _topPlayer = topPlayers;
            // With no players, the chip labels show 0 rather than another tournament's values.
            if (_topPlayer.Data == null ||_topPlayer.Data.Count == 0)
            {
                TxtMaxChip.text = TxtMinChip.text = TxtTotalChip.text = "0";
                return;
            }
            // After sorting, the first entry is shown as the largest stack and the last as the
            // smallest, so the result depends on how the element type compares.
            _topPlayer.Data.Sort();
            TxtMaxChip.text = Utils.NumberGroup(_topPlayer.Data[0].Chips);
            TxtMinChip.text = Utils.NumberGroup(_topPlayer.Data[_topPlayer.Data.Count - 1].Chips);
            // Total chips are starting chips times entries, e.g. 10,000 times 30 gives 300,000,
            // rather than a sum of the listed players' stacks.
            TxtTotalChip.text = Utils.NumberGroup(_roomInfo.TourInfo.Chips * _roomInfo.TourInfo.Entry);
        }
        
        /// <summary>
        /// Callback for GetPokerTables; the next-blind time is taken from the first table only, and
        /// an empty or null list leaves the label unchanged.
        /// </summary>
        void MappingTableInfo(List<PokerTableModel> tableInfo)
        {
            _tableInfo = tableInfo;
            if(_tableInfo == null || _tableInfo.Count == 0){return;}
            TxtNextTimeBlind.text = "Sau " + _tableInfo[0].LevelRemainTime / 60 + " phút";
        }

        /// <summary>
        /// Each tab method sets all four panels explicitly, so exactly one panel stays visible
        /// whichever tab was active before.
        /// </summary>
        void ShowPrize()
        {
            PanelInfo.SetActive(false);
            PanelPrize.SetActive(true);
            PanelTable.SetActive(false);
            PanelPlayer.SetActive(false);
            // Before the players arrive the list stays hidden.
            TourPrizeScrollView.MappingData(_topPlayer?.Data);
        }

        void ShowPlayer()
        {
            PanelInfo.SetActive(false);
            PanelPrize.SetActive(false);
            PanelTable.SetActive(false);
            PanelPlayer.SetActive(true);
            // _topPlayer stays null until the top-player request returns, so the null-conditional
            // passes null here instead of throwing.
            TourPlayerScrollView.MappingData(_topPlayer?.Data);
        }

        void ShowInfo()
        {
            PanelInfo.SetActive(true);
            PanelPrize.SetActive(false);
            PanelTable.SetActive(false);
            PanelPlayer.SetActive(false);
        }
        void ShowTable()
        {
            PanelInfo.SetActive(false);
            PanelPrize.SetActive(false);
            PanelTable.SetActive(true);
            PanelPlayer.SetActive(false);
            TourTableScrollView.MappingData(_tableInfo);
        }

        /// <summary>
        /// The button is chosen only from accountStatus; the status argument is not read.
        /// </summary>
        void CheckRoomStatus(TourStatus status,RegisterStatus accountStatus)
        {
            // Hides every action button first, so a refresh after a status change doesn't leave
            // the previous button showing.
            DisableButton();
            switch (accountStatus)
            {
                case RegisterStatus.None:
                    BtnRegister.gameObject.SetActive(true);
                    Utils.ClickListener(BtnRegister, RegisterTour);
                    break;
                case RegisterStatus.Registered:
                    BtnRegisted.gameObject.SetActive(true);
                    TxtMyStatus.text = "Đã đăng ký";
                    break;
                case RegisterStatus.PlayerLost:
                    // A player who lost with fewer than 2 entries gets the rebuy button; at 2
                    // entries the panel shows the finished state instead.
                    if (_roomInfo.Account.Entry < 2)
                    {
                        BtnRebuy.gameObject.SetActive(true);
                        Utils.ClickListener(BtnRebuy,RebuyTour);
                        break;
                    }
                    BtnRegisted.gameObject.SetActive(true);
                    TxtMyStatus.text = "Đã kết thúc";
                    break;
                case RegisterStatus.Playing:
                    BtnJoinTable.gameObject.SetActive(true);
                    // A RemainTime of 0 joins a running session; any other value goes through
                    // WaitingTour, which hands RemainTime to the hub.
                    if (_roomInfo.TourInfo.RemainTime == 0)
                    {
                        Utils.ClickListener(BtnJoinTable,JoinTour);
                    }
                    else
                    {
                        Utils.ClickListener(BtnJoinTable,WaitingTour);
                    }
                    break;
                case RegisterStatus.ExpizeTime:
                    BtnRegisted.gameObject.SetActive(true);
                    TxtMyStatus.text = "Hết thời gian";
                    TxtNumRebuy.text = "0 lượt";
                    break;
                case RegisterStatus.Finished:
                    BtnRegisted.gameObject.SetActive(true);
                    TxtMyStatus.text = "Đã kết thúc";
                    break;
                case RegisterStatus.Canceled:
                    BtnRegisted.gameObject.SetActive(true);
                    TxtMyStatus.text = "Đã hủy";
                    break;
            }
        }
        void RegisterTour()
        {
            // On success the lobby list, this panel and the balance are all reloaded, so the
            // button switches to the registered state; on failure the server message is shown.
            GameManager.Instance.Connector.RegisterPokerTour(TourType, TournamentId, () =>
            {
                LobbyTourManager.Instance.GetTourInfo();
                GameManager.Instance.Connector.GetTournamentInfo(TournamentId, MapRoomInfo);
                GameManager.Instance.Connector.GetAccountBalance();
            }, errorMessage =>
            {
                PopupManager.Instance.ShowFlashMessage(errorMessage);
            });
        }
        void JoinTour()
        {
            GameManager.Instance.PokerTourHub.Init(TourType, TournamentId);
            // Removing before adding keeps at most one subscription when the button is clicked
            // several times.
            GameManager.Instance.PokerTourHub.OnInitSuccess -= OnInitSuccess;
            GameManager.Instance.PokerTourHub.OnInitSuccess += OnInitSuccess;
        }
        void WaitingTour()
        {
            GameManager.Instance.PokerTourHub.Init(TourType, TournamentId);
            GameManager.Instance.PokerTourHub.OnInitSuccess -= OnInitWaitingTour;
            GameManager.Instance.PokerTourHub.OnInitSuccess += OnInitWaitingTour;
        }
        
        /// <summary>
        /// Handler for a tournament that hasn't started: it passes the remaining time, id and
        /// numeric type to FakeSession, starts play, loads the tour scene, then unsubscribes itself
        /// so it runs once.
        /// </summary>
        public void OnInitWaitingTour()
        {
            GameManager.Instance.PokerTourHub.FakeSession(_roomInfo.TourInfo.RemainTime,TournamentId,(int)TourType);
            GameManager.Instance.PokerTourHub.PlayNow();
            PopupManager.Instance.LoadScene("PokerTourScene");
            GameManager.Instance.PokerTourHub.OnInitSuccess -= OnInitWaitingTour;
        }

        /// <summary>
        /// Handler for a running tournament: it starts a RealSession and plays, then unsubscribes
        /// itself so a later init won't reuse it.
        /// </summary>
        public void OnInitSuccess()
        {
            GameManager.Instance.PokerTourHub.RealSession();
            GameManager.Instance.PokerTourHub.PlayNow();
            GameManager.Instance.PokerTourHub.OnInitSuccess -= OnInitSuccess;
            
        }
        /// <summary>
        /// A rebuy reuses the registration call and, on success, refreshes the balance and joins
        /// straight away instead of reloading the panel.
        /// </summary>
        void RebuyTour()
        {
            GameManager.Instance.Connector.RegisterPokerTour(TourType, TournamentId, () =>
            {
                GameManager.Instance.Connector.GetAccountBalance();
                JoinTour();
            }, errorMessage =>
            {
                PopupManager.Instance.ShowFlashMessage(errorMessage);
            });
        }
        void DisableButton()
        {
            BtnJoinTable.gameObject.SetActive(false);
            BtnRebuy.gameObject.SetActive(false);
            BtnRegister.gameObject.SetActive(false);
            BtnRegisted.gameObject.SetActive(false);
        }
    }
}
