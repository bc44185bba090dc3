/*
 * Shows a ranking popup with two toggles: chip, which loads the poker cash game chart, and tour,
 * which loads the poker points chart. Showing the popup or changing a toggle reloads the list for
 * the current year from 1 January, relabels the score column, and fills the scroll view.
 */
using Assets.Scripts.Models.Common;
using Assets.Scripts.Models.Enums;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class RankManager : BSingleton<RankManager>
    {
        #region Varriable

        public Toggle TgChip;
        public Toggle TgTour;

        public Button BtnClose;

        public RankScrollView RankScrollView;

        public Text TxtLabelScore;

        /// <summary>
        /// Copy of TgChip's state from the latest choice; the chart callbacks check it to decide
        /// whether their data still applies.
        /// </summary>
        [HideInInspector]
        public bool IsChip = false;

        #endregion

        #region Default

        private void Start()
        {
            TgChip.onValueChanged.AddListener(OnChooseToggle);
            TgTour.onValueChanged.AddListener(OnChooseToggle);
            BtnClose.onClick.AddListener(Hide);
        }


        #endregion

        #region Event

        public void Show()
        {
            gameObject.SetActive(true);
            // Forces a load on show, even though no toggle changed.
            OnChooseToggle(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void OnChooseToggle(bool isChoose)
        {
            // The argument is ignored; the mode is read from TgChip, so either toggle's event
            // gives the same result.
            IsChip = TgChip.isOn;
            GetRank();
        }

        private void GetRank()
        {
            // A chart that arrives after the other toggle was chosen is dropped.
            if (IsChip)
            {
                GameManager.Instance.Connector.GetCashGameChart((int)EGame.Poker, 4, new DateTime(DateTime.Now.Year, 1, 1), 1, 100, data => { if (IsChip) MapRankChip(data); });
            }
            else
            {
                GameManager.Instance.Connector.GetChartsPoker(4, new DateTime(DateTime.Now.Year, 1, 1), 1, 100, data => { if (!IsChip) MapRankChip(data); });
            }
        }

        private void MapRankChip(List<CashGameChartData> data)
        {
            // The label follows IsChip at the moment the data arrives, which matches the chart
            // because the callbacks filter on it.
            if (IsChip)
            {
                TxtLabelScore.text = "Thắng";
            }
            else
            {
                TxtLabelScore.text = "Điểm";
            }
            RankScrollView.MappingData(data);
        }

        #endregion
    }
}
