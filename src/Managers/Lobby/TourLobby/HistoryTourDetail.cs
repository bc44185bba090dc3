/*
 * Shows the details of one past poker tournament: a header with buy-in, player count, entries,
 * status and prize pool, plus a ranked player list. Show stores the tournament id and starts two
 * separate connector requests. Each reply fills only its own widgets, so the replies can arrive in
 * either order.
 */
using Assets.Scripts.Models.PokerTournament;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.TourLobby
{
    public class HistoryTourDetail : MonoBehaviour
    {
        #region Attributes

        public Button BtnClose;
        public Text TxtJackpot;
        public Text TxtTourId;
        public Text TxtNumPlayer;
        public Text TxtRegisterTurn;
        public Text TxtStatus;
        public HistoryTourScrollView HistoryTourScrollView;

        /// <summary>
        /// Set by Show before either request starts, and read again when the replies arrive.
        /// </summary>
        private long _tourId;

        #endregion

        #region Implements Monobehaviour
        private void Start()
        {
            BtnClose.onClick.AddListener(Hide);
        }
        #endregion

        #region Poker Tour
        public void Show(long tourId)
        {
            gameObject.SetActive(true);
            _tourId = tourId;
            GetDataTour();
            GetTopPlayer();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
        
        private void GetDataTour()
        {
            GameManager.Instance.Connector.GetTournamentInfo(_tourId, response =>
            {
                // The id shown is read when the reply arrives, not when the request was sent.
                TxtTourId.text = "POKER TOUR #" + _tourId + " BUY-IN: " + Utils.NumberShort(response.TourInfo.BetValue);
                TxtNumPlayer.text = response.TourInfo.Players.ToString();
                TxtRegisterTurn.text = response.TourInfo.Entry.ToString();
                TxtStatus.text = CheckStatus(response.TourInfo.Status);
                // Prize pool is entries times buy-in. For example, 40 entries × 1000 gives 40000,
                // formatted by NumberGroup.
                TxtJackpot.text = Utils.NumberGroup(response.TourInfo.Entry * response.TourInfo.BetValue);
            });
        }

        /// <summary>
        /// Gives labels for the four known statuses. Any other value shows as empty text.
        /// </summary>
        private string CheckStatus(TourStatus status)
        {
            switch (status)
            {
                case TourStatus.Registrable:
                    return "Đăng ký";
                case TourStatus.Running:
                    return "Đang chạy";
                case TourStatus.Closed:
                    return "Đã kết thúc";
                case TourStatus.Canceled:
                    return "Đã hủy";
                default: return string.Empty;
            }
        }
        
        private void GetTopPlayer()
        {
            GameManager.Instance.Connector.GetTopPlayerPoker(_tourId, MapDataTopPlayer, false, 1, 500);
        }

        /// <summary>
        /// Passes the reply's Data list straight to the scroll view, which lays out the rows.
        /// </summary>
        private void MapDataTopPlayer(PokerTopPlayer topPlayer)
        {
            HistoryTourScrollView.MappingData(topPlayer.Data);
        }
        #endregion
    }
}
