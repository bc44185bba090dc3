/*
 * Drives one tournament card in the vertical lobby layout. MapData fills texts, sprites and the
 * visible action button from a TournamentSession, and Start binds the buttons to handlers that use
 * the stored session. Registering and rebuying call the connector's RegisterPokerTour; joining
 * initialises PokerTourHub and handles its OnInitSuccess with either a live-session handler or a
 * waiting handler that also loads the tour scene. Unlike the grid row, fee and fund always come
 * from PrizeValue, TxtAction carries the status text, and there is no history mode.
 */
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Models.PokerTournament;
using Common.Models.ConfigGame;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.TourLobby
{
    public class PokerTourRoom : MonoBehaviour
    {
        public long TournamentId;

        public ETourType TourType;

        public Image ImgBgRect;

        public Image ImgChip;

        public Text TxtFee;

        public Text TxtFund;

        public Text TxtPlayerNum;

        public Text TxtStartTimer;

        public Text TxtAction;

        public Button BtnRegister;

        public Button BtnJoinTable;

        public Button BtnDetail;

        public Button BtnRegisted;

        public Button BtnRebuy;

        /// <summary>
        /// Last mapped session; a null MapData call hides the card but leaves this set. The join
        /// button and the waiting handler read RemainTime from it.
        /// </summary>
        private TournamentSession _roomInfo;

        private void Start()
        {
            // RemoveAllListeners clears only runtime listeners, so each button ends up with the
            // handler added below plus any persistent ones set in the editor; BtnRegisted gets no
            // handler here.
            BtnDetail.onClick.RemoveAllListeners();
            BtnRebuy.onClick.RemoveAllListeners();
            BtnJoinTable.onClick.RemoveAllListeners();
            BtnRegister.onClick.RemoveAllListeners();
            BtnDetail.onClick.AddListener(ShowRoomDetail);
            BtnRebuy.onClick.AddListener(RebuyTour);
            BtnJoinTable.onClick.AddListener(delegate
            {
                // Exactly zero RemainTime joins the live session; any other value, negative
                // included, takes the waiting path.
                if (_roomInfo.RemainTime == 0)
                {
                    JoinTour();
                }
                else
                {
                    WaitingTour();
                }
            });
            BtnRegister.onClick.AddListener(RegisterTour);
        }

        private void ShowRoomDetail()
        {
            // Shows a loading popup with 20f, then requests tournament info and passes
            // LobbyManager.ShowTourRoomDetail as the reply callback.
            PopupManager.Instance.ShowLoading(20f);
            GameManager.Instance.Connector.GetTournamentInfo(TournamentId, LobbyManager.Instance.ShowTourRoomDetail);
        }

        public void MapData(TournamentSession roomInfo = null)
        {
            // The null default hides the card and returns before any field is touched.
            if (roomInfo == null)
            {
                gameObject.SetActive(false);
                return;
            }
            _roomInfo = roomInfo;
            gameObject.SetActive(true);
            TournamentId = roomInfo.TournamentID;
            TourType = roomInfo.RoomID;
            // Uses the vertical background variant for this layout, unlike the grid row.
            ImgBgRect.sprite = LobbyTourManager.Instance.ConvertBgVerticalByRoom((int)TourType);
            ImgChip.sprite = LobbyTourManager.Instance.ConvertChipByRoom((int)TourType);
            TxtPlayerNum.text = roomInfo.Entry.ToString();
            // Fee and fund both use PrizeValue with digit grouping; fund is PrizeValue times
            // Entry, e.g. 2000 with 25 entries gives 50000.
            TxtFee.text = Utils.NumberGroup(roomInfo.PrizeValue);
            TxtFund.text = Utils.NumberGroup(roomInfo.PrizeValue * roomInfo.Entry);
            CheckRoomStatus(roomInfo.AccountStatus);
            // Hour unpadded, minutes padded, and the date carries a four-digit year.
            TxtStartTimer.text = roomInfo.StartTime.Hour + "h:" + roomInfo.StartTime.ToString("mm") + " " + roomInfo.StartTime.ToString("dd/MM/yyyy");
        }

        private void CheckRoomStatus(RegisterStatus accountStatus)
        {
            // Hides every action button first so only the one chosen below is visible; unlisted
            // statuses show none.
            DisableAllButton();
            switch (accountStatus)
            {
                case RegisterStatus.None:
                    TxtAction.text = "Đăng ký";
                    BtnRegister.gameObject.SetActive(true);
                    break;
                case RegisterStatus.Registered:
                    TxtAction.text = "Đã đăng ký";
                    BtnRegisted.gameObject.SetActive(true);
                    break;
                // PlayerLost and Playing set no text, so TxtAction keeps whatever an earlier
                // mapping wrote.
                case RegisterStatus.PlayerLost:
                    BtnRebuy.gameObject.SetActive(true);
                    break;
                case RegisterStatus.Playing:
                    BtnJoinTable.gameObject.SetActive(true);
                    break;
                case RegisterStatus.ExpizeTime:
                    BtnRegisted.gameObject.SetActive(true);
                    TxtAction.text = "Hết thời gian";
                    break;
                case RegisterStatus.Finished:
                    BtnRegisted.gameObject.SetActive(true);
                    TxtAction.text = "Đã kết thúc";
                    break;
                case RegisterStatus.Canceled:
                    BtnRegisted.gameObject.SetActive(true);
                    TxtAction.text = "Đã hủy";
                    break;
            }
        }

        private void RegisterTour()
        {
            // On success requests tour info again and refreshes the balance; on failure the
            // returned message flashes for 3 seconds.
            GameManager.Instance.Connector.RegisterPokerTour(TourType, TournamentId, delegate
            {
                LobbyTourManager.Instance.GetTourInfo();
                GameManager.Instance.Connector.GetAccountBalance();
            }, delegate (string errorMessage)
            {
                PopupManager.Instance.ShowFlashMessage(errorMessage, 3f);
            });
        }

        private void JoinTour()
        {
            GameManager.Instance.PokerTourHub.Init(TourType, TournamentId);
            // Removing before adding keeps a single subscription if join is pressed again before
            // the hub reports success.
            GameManager.Instance.PokerTourHub.OnInitSuccess -= OnInitSuccess;
            GameManager.Instance.PokerTourHub.OnInitSuccess += OnInitSuccess;
        }

        private void WaitingTour()
        {
            GameManager.Instance.PokerTourHub.Init(TourType, TournamentId);
            // Same hub init as the live join, with success routed to the waiting handler.
            GameManager.Instance.PokerTourHub.OnInitSuccess -= OnInitWaitingTour;
            GameManager.Instance.PokerTourHub.OnInitSuccess += OnInitWaitingTour;
        }

        private void OnInitSuccess()
        {
            // Live path calls RealSession then PlayNow and unsubscribes itself so later inits do
            // not repeat it.
            GameManager.Instance.PokerTourHub.RealSession();
            GameManager.Instance.PokerTourHub.PlayNow();
            GameManager.Instance.PokerTourHub.OnInitSuccess -= OnInitSuccess;
        }

        /// <summary>
        /// Removes itself like OnInitSuccess, so a later hub init (another tournament) does not
        /// call PlayNow for this one.
        /// </summary>
        public void OnInitWaitingTour()
        {
            // Passes the stored RemainTime with the id and type to the hub, then calls PlayNow and
            // loads PokerTourScene.
            GameManager.Instance.PokerTourHub.FakeSession(_roomInfo.RemainTime, TournamentId, (int)TourType);
            GameManager.Instance.PokerTourHub.PlayNow();
            PopupManager.Instance.LoadScene("PokerTourScene");
            GameManager.Instance.PokerTourHub.OnInitSuccess -= OnInitWaitingTour;
        }

        private void RebuyTour()
        {
            // Same request as registering; success refreshes the balance and joins the live table
            // directly instead of reloading tour info.
            GameManager.Instance.Connector.RegisterPokerTour(TourType, TournamentId, delegate
            {
                GameManager.Instance.Connector.GetAccountBalance();
                JoinTour();
            }, delegate (string errorMessage)
            {
                PopupManager.Instance.ShowFlashMessage(errorMessage, 3f);
            });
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
