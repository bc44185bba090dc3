/*
 * Drives one tournament row in the grid lobby list. MapData copies a TournamentSession into texts,
 * sprites and the set of visible action buttons, and Start wires those buttons to handlers that
 * read the stored session. Registering and rebuying go through the connector's RegisterPokerTour.
 * Joining initialises PokerTourHub and waits for its OnInitSuccess event, handled either by a
 * live-session handler or by a waiting handler that also loads the tour scene. IsInHistory
 * switches how the detail and join buttons behave for rows listed as past entries.
 */
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Models.PokerTournament;
using Common.Models.ConfigGame;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.TourLobby
{
    public class PokerTourGridRoom : MonoBehaviour
    {
        /// <summary>
        /// Set from the session in MapData and passed to every connector and hub call this row
        /// makes.
        /// </summary>
        public long TournamentId;

        /// <summary>
        /// Taken from the session's RoomID; chooses the background and chip sprites and goes with
        /// TournamentId into registration and hub init.
        /// </summary>
        public ETourType TourType;

        public Image ImgBgRect;

        public Image ImgChip;

        public Button BtnRegister;

        public Button BtnRegisted;

        public Button BtnRebuy;

        public Button BtnDetail;

        public Button BtnJoinTable;

        public Text TxtStartTimer;

        public Text TxtFee;

        public Text TxtToday;

        public Text TxtNumberPlayer;

        public Text TxtMyStatus;

        public Text TxtJackpot;

        /// <summary>
        /// Last session given to MapData; a null call hides the row but leaves this value in place.
        /// The join handler reads RemainTime and StartTime from it, and the waiting handler passes
        /// RemainTime on to the hub.
        /// </summary>
        private TournamentSession _roomInfo;

        /// <summary>
        /// When true, detail opens the history view by id, and join compares StartTime with the
        /// clock instead of trusting RemainTime.
        /// </summary>
        public bool IsInHistory;

        void Start()
        {
            Utils.ClickListener(BtnDetail,delegate
            {
                if (!IsInHistory)
                {
                    ShowRoomDetail();
                }
                else
                {
                    ShowHistoryRoomDetail();
                }
            });
            Utils.ClickListener(BtnRebuy, OnClickRebuy);
            // Normal rows use RemainTime as given: only exactly zero joins the live session, and
            // any other value takes the waiting path.
            Utils.ClickListener(BtnJoinTable, delegate
            {
                if (!IsInHistory)
                {
                    if (_roomInfo.RemainTime == 0)
                    {
                        OnClickJoinTable();
                    }
                    else
                    {
                        WaitingTour();
                    }
                }
                else if((_roomInfo.StartTime-DateTime.Now).TotalSeconds<=0)
                {
                    // Start time reached or passed, so the live join runs directly.
                    OnClickJoinTable();
                }
                else
                {
                    // History rows recompute the wait from the clock and truncate it, e.g. a start
                    // 90.7 seconds away stores 90, which the waiting handler then passes to
                    // FakeSession.
                    _roomInfo.RemainTime = (int)(_roomInfo.StartTime - DateTime.Now).TotalSeconds;
                    WaitingTour();
                }
            });
            Utils.ClickListener(BtnRegister, OnClickRegister);
        }

        private void ShowRoomDetail()
        {
            // Shows a loading popup with 20f, then requests tournament info with
            // LobbyManager.ShowTourRoomDetail as the callback for the reply.
            PopupManager.Instance.ShowLoading(20f);
            GameManager.Instance.Connector.GetTournamentInfo(TournamentId, LobbyManager.Instance.ShowTourRoomDetail);
        }

        private void ShowHistoryRoomDetail()
        {
            LobbyManager.Instance.ShowHistoryTourRoomDetail(TournamentId);
        }

        /// <summary>
        /// The null default hides the row and returns early, so a caller can clear a slot by
        /// passing nothing.
        /// </summary>
        public void MapData(TournamentSession roomInfo = null)
        {
            if (roomInfo == null)
            {
                gameObject.SetActive(false);
                return;
            }
            _roomInfo = roomInfo;
            TourType = _roomInfo.RoomID;
            ImgBgRect.sprite = LobbyTourManager.Instance.ConvertBgByRoom((int)TourType);
            ImgChip.sprite = LobbyTourManager.Instance.ConvertChipByRoom((int)TourType);
            gameObject.SetActive(true);
            TournamentId = roomInfo.TournamentID;
            TxtNumberPlayer.text = roomInfo.Entry.ToString();
            // Fee shows BetValue when positive, otherwise PrizeValue, in short form; the jackpot
            // multiplies that same value by Entry, e.g. BetValue 0, PrizeValue 5000 and 12 entries
            // give 60000, digit-grouped.
            TxtFee.text = ((roomInfo.BetValue > 0) ? Utils.NumberShort(roomInfo.BetValue) : Utils.NumberShort(roomInfo.PrizeValue));
            TxtJackpot.text = Utils.NumberGroup(((roomInfo.BetValue > 0) ? roomInfo.BetValue : roomInfo.PrizeValue) * roomInfo.Entry);
            CheckRoomStatus(roomInfo.Status, roomInfo.AccountStatus);
            // Hour is not zero-padded while minutes are, so 9:05 renders as 9h:05 followed by
            // day/month.
            TxtStartTimer.text = roomInfo.StartTime.Hour + "h:" + roomInfo.StartTime.ToString("mm") + " " + roomInfo.StartTime.ToString("dd/MM");
            // The today marker appears only when the start date equals the device's local date.
            TxtToday.gameObject.SetActive(roomInfo.StartTime.Date == DateTime.Now.Date);
        }

        private void CheckRoomStatus(TourStatus status, RegisterStatus accountStatus)
        {
            // All four action buttons are hidden first so a status change never leaves an earlier
            // one visible; a status not listed below leaves none shown.
            DisableAllButton();
            switch (accountStatus)
            {
                case RegisterStatus.None:
                    BtnRegister.gameObject.SetActive(true);
                    break;
                case RegisterStatus.Registered:
                    BtnRegisted.gameObject.SetActive(true);
                    TxtMyStatus.text = "Đã đăng ký";
                    break;
                case RegisterStatus.PlayerLost:
                    BtnRebuy.gameObject.SetActive(true);
                    break;
                case RegisterStatus.Playing:
                    BtnJoinTable.gameObject.SetActive(true);
                    break;
                case RegisterStatus.ExpizeTime:
                    BtnRegisted.gameObject.SetActive(true);
                    TxtMyStatus.text = "Hết thời gian";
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

        private void OnClickRegister()
        {
            // On success asks LobbyTourManager for tour info again and refreshes the balance; on
            // failure the returned message flashes for 3 seconds.
            GameManager.Instance.Connector.RegisterPokerTour(TourType, TournamentId, delegate
            {
                LobbyTourManager.Instance.GetTourInfo();
                GameManager.Instance.Connector.GetAccountBalance();
            }, delegate (string errorMessage)
            {
                PopupManager.Instance.ShowFlashMessage(errorMessage, 3f);
            });
        }

        private void OnClickRebuy()
        {
            // Rebuy sends the same RegisterPokerTour request as registering, but on success
            // refreshes the balance and goes straight to the live join.
            GameManager.Instance.Connector.RegisterPokerTour(TourType, TournamentId, delegate
            {
                GameManager.Instance.Connector.GetAccountBalance();
                OnClickJoinTable();
            }, delegate (string errorMessage)
            {
                PopupManager.Instance.ShowFlashMessage(errorMessage, 3f);
            });
        }

        private void OnClickJoinTable()
        {
            GameManager.Instance.PokerTourHub.Init(TourType, TournamentId);
            // Removing before adding keeps one subscription if the button is pressed again before
            // the hub reports success; removing an absent handler does nothing.
            GameManager.Instance.PokerTourHub.OnInitSuccess -= OnInitSuccess;
            GameManager.Instance.PokerTourHub.OnInitSuccess += OnInitSuccess;
        }

        private void WaitingTour()
        {
            // Same hub init as the live join, but success is routed to the waiting handler
            // instead.
            GameManager.Instance.PokerTourHub.Init(TourType, TournamentId);
            GameManager.Instance.PokerTourHub.OnInitSuccess -= OnInitWaitingTour;
            GameManager.Instance.PokerTourHub.OnInitSuccess += OnInitWaitingTour;
        }

        /// <summary>
        /// Like OnInitSuccess this handler removes itself after it runs, so a later OnInitSuccess
        /// from the hub (another tournament) does not repeat the waiting-scene load.
        /// </summary>
        public void OnInitWaitingTour()
        {
            // Hands the hub the stored RemainTime with the id and type, then calls PlayNow and
            // loads PokerTourScene, a scene load the live handler does not perform.
            GameManager.Instance.PokerTourHub.FakeSession(_roomInfo.RemainTime, TournamentId, (int)TourType);
            GameManager.Instance.PokerTourHub.PlayNow();
            PopupManager.Instance.LoadScene("PokerTourScene");
            GameManager.Instance.PokerTourHub.OnInitSuccess -= OnInitWaitingTour;
        }

        public void OnInitSuccess()
        {
            // Live path calls RealSession then PlayNow, and unsubscribes so only one success is
            // handled.
            GameManager.Instance.PokerTourHub.RealSession();
            GameManager.Instance.PokerTourHub.PlayNow();
            GameManager.Instance.PokerTourHub.OnInitSuccess -= OnInitSuccess;
        }

        private void DisableAllButton()
        {
            BtnJoinTable.gameObject.SetActive(false);
            BtnRegister.gameObject.SetActive(false);
            BtnRegisted.gameObject.SetActive(false);
            BtnRebuy.gameObject.SetActive(false);
        }
    }
}
