/*
 * Drives a tournament info popup with four tabs: info, prize, tables and players. The caller opens
 * it through MappingTourInfo, which fills the info texts from the detail and asks the connector
 * for the top-player list and the table list. Those answers come back through MappingTopPlayer and
 * MappingTableInfo, which store them in fields that the prize, player and table tabs read when
 * their toggles turn on. _tourInfo must be set before the top-player callback runs, because that
 * callback reads the starting chips and entry count from it.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Managers.Lobby.TourLobby;
using Assets.Scripts.Models.PokerTournament;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.PokerTournament
{
    public class TourPokerInfoManager : MonoBehaviour
    {
        public Button BtnClose;
        public GameObject PanelInfo;
        public GameObject PanelPrize;
        public GameObject PanelTable;
        public GameObject PanelPlayer;
        public Toggle TgInfo;
        public Toggle TgPrize;
        public Toggle TgTable;
        public Toggle TgPlayer;
        public TourPlayerScrollView TourPlayerScrollView;
        public TourPrizeScrollView TourPrizeScrollView;
        public TourTableScrollView TourTableScrollView;

        public Text TxtSession;
        public Text TxtFund;
        public Text TxtStartTimer;
        public Text TxtTourStatus;
        public Text TxtFee;
        public Text TxtNumberPlayer;
        public Text TxtCurBlind;
        public Text TxtNextBlind;
        public Text TxtNextTimeBlind;
        public Text TxtMaxChip;
        public Text TxtMinChip;
        public Text TxtTotalChip;
        public Text TxtStartChip;
        public Text TxtCurrAnte;
        public Text TxtNextAnte;
        public Text TxtLateRegister;
        public Text TxtRebuy;

        private TournamentInfoDetail _tourInfo;
        private PokerTopPlayer _topPlayer;
        private List<PokerTableModel> _tableInfo;

        private void Start()
        {
            BtnClose.onClick.AddListener(Hide);
            // Each listener reacts only when its toggle turns on, so the toggle turning off as
            // another tab is selected does not change the panels.
            TgInfo.onValueChanged.AddListener((isOn) =>
            {
                if (isOn) ShowInfo();
            });
            TgPrize.onValueChanged.AddListener((isOn) =>
            {
                if (isOn) ShowPrize();
            });
            TgTable.onValueChanged.AddListener((isOn) =>
            {
                if (isOn) ShowTable();
            });
            TgPlayer.onValueChanged.AddListener((isOn) =>
            {
                if (isOn) ShowPlayer();
            });
            // Setting isOn raises onValueChanged only if the value changes, so the info tab is
            // shown here only when TgInfo was off.
            TgInfo.isOn = true;
        }

        private void ShowPlayer()
        {
            // If the top-player answer has not arrived, the method returns before switching
            // panels, so the previously shown panel stays visible even though this toggle is on.
            if (_topPlayer == null)
                return;
            PanelInfo.SetActive(false);
            PanelPrize.SetActive(false);
            PanelTable.SetActive(false);
            PanelPlayer.SetActive(true);
            TourPlayerScrollView.MappingData(_topPlayer.Data);
        }

        private void ShowTable()
        {
            if (_tableInfo == null)
                return;
            PanelInfo.SetActive(false);
            PanelPrize.SetActive(false);
            PanelTable.SetActive(true);
            PanelPlayer.SetActive(false);
            TourTableScrollView.MappingData(_tableInfo);
        }

        /// <summary>
        /// Uses the same top-player list as the player tab, so it has the same early return while
        /// that list is null.
        /// </summary>
        private void ShowPrize()
        {
            if (_topPlayer == null)
                return;
            PanelInfo.SetActive(false);
            PanelPrize.SetActive(true);
            PanelTable.SetActive(false);
            PanelPlayer.SetActive(false);
            TourPrizeScrollView.MappingData(_topPlayer.Data);
        }

        private void ShowInfo()
        {
            PanelInfo.SetActive(true);
            PanelPrize.SetActive(false);
            PanelTable.SetActive(false);
            PanelPlayer.SetActive(false);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Opens the popup and starts two requests whose callbacks fill the rest of the data.
        /// </summary>
        public void MappingTourInfo(TournamentInfoDetail info)
        {
            // A null detail is not stored, and the panel is left as it was.
            if (info == null) return;
            _tourInfo = info;
            gameObject.SetActive(true);
            TxtSession.text = "TOUR #" + _tourInfo.TourInfo.TournamentID;
            // The prize fund is the fee times the entry count; for example, 5,000 × 20 gives
            // 100,000.
            TxtFund.text = Utils.NumberGroup(_tourInfo.TourInfo.BetValue * _tourInfo.TourInfo.Entry);
            TxtStartTimer.text = _tourInfo.TourInfo.StartTime.ToString("HH:mm dd/MM");
            TxtFee.text = Utils.NumberGroup(_tourInfo.TourInfo.BetValue);
            TxtNumberPlayer.text = _tourInfo.TourInfo.Players + "/" + _tourInfo.TourInfo.Entry;
            TxtTourStatus.text = _tourInfo.TourInfo.Status == TourStatus.Registrable
                ? "Mở đăng ký"
                : "Đang chạy";

            TxtCurBlind.text = Utils.NumberGroup(_tourInfo.Level.SmallBlind) + "/" +
                               Utils.NumberGroup(_tourInfo.Level.BigBlind);
            // RemainTime is divided by 60 to show minutes.
            TxtNextTimeBlind.text = "Sau " + _tourInfo.TourInfo.RemainTime / 60 + " phút";
            TxtNextBlind.text = Utils.NumberGroup(_tourInfo.NextLevel.SmallBlind) + "/" +
                                Utils.NumberGroup(_tourInfo.NextLevel.BigBlind);

            TxtStartChip.text = Utils.NumberGroup(_tourInfo.TourInfo.Chips);
            TxtRebuy.text = 2L - _tourInfo.Account.Entry + " lượt";

            TxtCurrAnte.text = Utils.NumberGroup(_tourInfo.Level.Ante);
            TxtNextAnte.text = Utils.NumberGroup(_tourInfo.NextLevel.Ante);

            // This gives the whole seconds left until late registration closes. For example, 150
            // seconds shows "2 min" after integer division, and any past end time shows "0 min".
            var diff = (long) _tourInfo.TourInfo.EndRegisterTime.Subtract(DateTime.Now).TotalSeconds;
            TxtLateRegister.text = diff > 0 ? diff / 60 + " min" : "0 min";
            // The player request asks for up to 500 entries. Its callback reads _tourInfo, which
            // was stored above.
            GameManager.Instance.Connector.GetTopPlayerPoker(_tourInfo.TourInfo.TournamentID,
                MappingTopPlayer, false, 1, 500);
            GameManager.Instance.Connector.GetPokerTables(_tourInfo.TourInfo.TournamentID,
                MappingTableInfo);
            // ShowInfo is called explicitly because setting isOn fires no event when the info
            // toggle is already on.
            TgInfo.isOn = true;
            ShowInfo();
        }

        private void MappingTableInfo(List<PokerTableModel> tableInfo)
        {
            _tableInfo = tableInfo;
            if (_tableInfo == null)
                return;
        }

        private void MappingTopPlayer(PokerTopPlayer topPlayer)
        {
            _topPlayer = topPlayer;
            if (_topPlayer.Data == null || _topPlayer.Data.Count == 0)
                return;
            // After the list is sorted with the element type's own comparison, the first entry is
            // shown as the largest stack and the last entry as the smallest. The displayed maximum
            // and minimum are only correct if that comparison orders entries by chips from largest
            // to smallest.
            _topPlayer.Data.Sort();
            TxtMaxChip.text = Utils.NumberGroup(_topPlayer.Data[0].Chips);
            TxtMinChip.text = Utils.NumberGroup(_topPlayer.Data[_topPlayer.Data.Count - 1].Chips);
            // The total is the starting stack times the entries, e.g. 10,000 × 25 = 250,000.
            TxtTotalChip.text = Utils.NumberGroup(_tourInfo.TourInfo.Chips * _tourInfo.TourInfo.Entry);
        }
    }
}
