/*
 * Polls today's tour chart every 30 seconds while enabled and finds the tour running now. It runs
 * a one-second countdown to that tour's end and shows its prize pool. Each poll then fetches that
 * tour's top players and feeds the same list to two scroll views, whose vertical scroll is kept in
 * step. The history toggle loads the tour history into its own panel, and the guide toggle shows
 * the guide. Disabling stops both the polling and the countdown, so the next enable starts again
 * from a fresh poll.
 */
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Models.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class DailyRankManager : BSingleton<DailyRankManager>
    {
        #region Varriable

        public Sprite[] SprRanks = new Sprite[3];

        public Button BtnInfoRank;


        public Button BtnCup;

        public TextNumberHelper TxtRankJackpot;

        public DailyRankScrollView RankScrollView;


        public TourCashScrollView TourCashScrollView;
        public GameObject PanelChartTour;

        /// <summary>
        /// Id of the tour found running at the last countdown restart, or 0 when none was running;
        /// each poll compares against it to decide whether to restart the countdown.
        /// </summary>
        private long _curTour = 0;
        /// <summary>
        /// Seconds left in the current tour, decremented once a second by IeRunTime.
        /// </summary>
        private long _time = 0;

        public Text TxtTime;

        List<DailyTour> _dailyTours = new List<DailyTour>();
        List<DailyChart> _dailyChart = new List<DailyChart>();
        public GameObject PanelHistory;

        public GameObject PanelContent;
        public GameObject PanelGuide;

        public Toggle TgHistory;

        public Toggle TgGuide;

        public TourCashHistoryScrollView TourCashHistoryScrollView;

        /// <summary>
        /// Handle of the live countdown; it is null before the first poll and after disable, which
        /// forces the next poll to start a new countdown.
        /// </summary>
        private Coroutine _coroutine;

        #endregion

        #region Default

        private void Start()
        {
            BtnCup.onClick.AddListener(MapDailyTour);
            TgHistory.onValueChanged.AddListener(OnToggleChange);
            TgGuide.onValueChanged.AddListener(OnToggleChange);

            // Setting the history toggle on fires OnToggleChange if it was off, which also loads
            // the history list.
            BtnInfoRank.onClick.AddListener(() =>
            {
                PanelHistory.SetActive(true);
                TgHistory.isOn = true;
            });

            // Dragging the rank list moves the tour cash list to the same vertical offset.
            RankScrollView.OnScrollMove = SetPos;
        }

        private void OnEnable()
        {
            // Runs the first poll at once (delay 0), then every 30 seconds; CancelInvoke in
            // OnDisable must use the same method name to stop it.
            InvokeRepeating(nameof(GetDailyRank), 0, 30);
        }

        private void OnDisable()
        {
            CancelInvoke(nameof(GetDailyRank));
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
            }
            // Clearing the handle makes the next poll's `_coroutine == null` check true, so the
            // countdown restarts after re-enable.
            _coroutine = null;
        }

        #endregion

        #region Event

        public void Show()
        {
            gameObject.SetActive(true);
        }

        private void SetPos(Vector2 pos)
        {
            // Only y is copied; x is pinned to 0.
            TourCashScrollView.RectContent.anchoredPosition = new Vector2(0, pos.y);
        }

        private void SetPosAwardScroll(Vector2 pos)
        {
            RankScrollView.RectContent.anchoredPosition = new Vector2(0, pos.y);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        #endregion

        #region Support Method

        private void GetRankJackpot()
        {
            GameManager.Instance.Connector.GetJackpotPoker((long response) =>
            {
                TxtRankJackpot.IncreaseTo(response);
            });

        }

        private void GetDailyRank()
        {
            GetDataTour();
        }

        private void MapRankDaily(List<DailyChart> data)
        {
            _dailyChart = data;
            // Both views get the same list, so their rows line up while scrolling is mirrored.
            RankScrollView.MappingData(data);
            TourCashScrollView.MappingData(_dailyChart);
        }


        private void MapDailyTour()
        {
            PanelChartTour.SetActive(true);
            // Shows the chart from the last poll; the list is empty until the first response
            // arrives.
            TourCashScrollView.MappingData(_dailyChart);
        }

        #endregion

        #region Tournament

        private void GetDataTour()
        {
            GameManager.Instance.Connector.GetTourChart(DateTime.Now, (List<DailyTour> response) =>
            {
                _dailyTours = response;
                // Restarts the countdown only when the running tour changed or no countdown handle
                // exists; a finished countdown keeps its handle, so it is not restarted for the
                // same tour.
                if (_curTour != GetCurTourId(_dailyTours) || _coroutine == null)
                {
                    // Seconds left in the current tour. For example, 1 h 30 min before EndTime
                    // gives 5400.
                    // With no tour running there is nothing to count down.
                    _time = (long)(_dailyTours.Find(x => x.TourID == GetCurTourId(_dailyTours))?.EndTime.Subtract(DateTime.Now).TotalSeconds ?? 0);
                    // Stopping the old countdown keeps two coroutines from decrementing _time
                    // together.
                    if (_coroutine != null)
                    {
                        StopCoroutine(_coroutine);
                    }
                    _coroutine = StartCoroutine(IeRunTime());
                    _curTour = GetCurTourId(_dailyTours);
                }

                if (_dailyTours.Count > 0)
                {
                    // With no running tour (id 0), the first tour's prize pool is shown instead.
                    TxtRankJackpot.IncreaseTo(_curTour == 0 ? _dailyTours[0].PrizePool : _dailyTours.Find(x => x.TourID == _curTour).PrizePool);
                }
                else
                {
                    TxtRankJackpot.SetTo(0);
                }


                // Top players are fetched on every poll, even when the tour is unchanged, so the
                // ranking refreshes every 30 seconds.
                GameManager.Instance.Connector.GetTopPlayerLivetour(_curTour, 0, MapRankDaily);
            });
        }

        /// <summary>
        /// Returns the first tour whose window contains the current time, both ends inclusive, or 0
        /// when none matches. For example, with tours 08:00–12:00 and 12:00–16:00 at exactly 12:00,
        /// the first one wins.
        /// </summary>
        private long GetCurTourId(List<DailyTour> data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                if (DateTime.Now >= data[i].BeginTime && DateTime.Now <= data[i].EndTime)
                {
                    return data[i].TourID;
                }
            }
            return 0;
        }

        IEnumerator IeRunTime()

        {
            // The decrement comes before display, so a start of 5400 first shows 5399; a start of
            // 0 or less skips straight to 00:00:00.
            while (_time > 0)
            {
                _time--;
                TxtTime.text = Utils.SecondToDateTime(_time);
                yield return new WaitForSeconds(1);
            }
            TxtTime.text = "00:00:00";
        }

        #endregion

        #region History
        private void GetHistoryTour()
        {
            // Unlike GetDataTour, which passes the current time, this passes a DateTime built from
            // 2000 ticks.
            GameManager.Instance.Connector.GetTourChart(new DateTime(2000), MapHistoryTour);
        }

        private void MapHistoryTour(List<DailyTour> lsTour)
        {
            PanelHistory.SetActive(true);
            TourCashHistoryScrollView.MappingData(lsTour);
        }

        #endregion

        #region UI Event
        private void OnToggleChange(bool isOn)
        {
            // Both toggles share this handler and it reads TgHistory alone, so the guide shows
            // whenever history is off, and history is reloaded each time it turns on.
            PanelGuide.SetActive(!TgHistory.isOn);
            PanelContent.SetActive(TgHistory.isOn);
            if (TgHistory.isOn)
            {
                GetHistoryTour();
            }
        }

        #endregion
    }
}
