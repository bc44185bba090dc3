/*
 * Renders one past tour row and, when its detail button is clicked, fetches that tour's top
 * players into a detail popup. MapData stores the tour and binds the button. MapEntry runs as the
 * server callback and reads the stored tour for the header, while ConvertStatus compares the local
 * clock with the tour's times.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Models.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class TourCashHistoryElement : MonoBehaviour
    {
        public Button BtnDetail;
        public Text TxtId;
        public Text TxtTime;
        public Text TxtEntry;
        public Text TxtFund;

        public GameObject PopupDetail;
        public DailyRankScrollView DailyRankScrollView;
        public Text TxtNumPlayer;
        public Text TxtJackpotFund;
        public Text TxtTourId;
        public Text TxtStatus;
        private DailyTour _tour;

        public void MapData(DailyTour tour)
        {
            _tour = tour;
            TxtTime.text = tour.BeginTime.ToString("HH:mm dd/MM/yyyy");
            TxtId.text = "#" + tour.TourID;
            TxtEntry.text = tour.TotalAccounts.ToString();
            TxtFund.text = Utils.NumberGroup(tour.PrizePool);
            // The request uses the tour passed to this call, while MapEntry reads _tour.
            Utils.ClickListener(BtnDetail, () =>
            {
                GameManager.Instance.Connector.GetTopPlayerLivetour(tour.TourID, 0, MapEntry);
            });
        }

        private void MapEntry(List<DailyChart> player)
        {
            // Nothing is shown if no tour has been mapped.
            if (_tour == null)
            {
                return;
            }

            PopupDetail.SetActive(true);
            TxtNumPlayer.text = player.Count.ToString();
            TxtStatus.text = ConvertStatus();
            TxtJackpotFund.text = Utils.NumberGroup(_tour.PrizePool);
            TxtTourId.text = "TOUR #" + _tour.TourID;
            DailyRankScrollView.MappingData(player);
        }

        private string ConvertStatus()
        {
            if (DateTime.Now < _tour.BeginTime)
            {
                return "Chưa diễn ra";
            }

            // Before BeginTime the tour counts as not started and after EndTime as ended;
            // otherwise, including exactly at either bound, it is in progress.
            return DateTime.Now > _tour.EndTime ? "Đã kết thúc" : "Đang diễn ra";
        }
    }
}
