/*
 * Controls a jackpot history popup that has a statistic panel and a rule panel. Either mapping
 * method opens the popup, fills the matching scroll view with tournament or poker records, and
 * resets the view to the statistic panel. The toggles switch between panels, and the close button
 * hides the popup. Start must have run for the toggles and the close button to respond.
 */
using Assets.Scripts.Models.Poker;
using Assets.Scripts.Models.PokerTournament;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class JackpotHistoryManager : MonoBehaviour
    {
        public Button BtnClose;
        public Toggle TgStatistic;
        public Toggle TgRule;

        public GameObject PanelRule;
        public GameObject PanelStatistic;

        public JackpotHistoryScrollView JackpotHistoryScrollView;

        public JackpotPokerScrollView JackpotPokerScrollView;

        private TourJackpotData _jackpotData;

        private void Start()
        {
            // Only the turn-on event acts, so a toggle being switched off leaves the panels as
            // they are.
            TgStatistic.onValueChanged.AddListener(isOn =>
            {
                if (isOn)
                {
                    ShowStatistic();
                }
            });

            TgRule.onValueChanged.AddListener(isOn =>
            {
                if (isOn)
                {
                    ShowRule();
                }
            });

            // Hides the whole popup object.
            BtnClose.onClick.AddListener(() => { gameObject.SetActive(false); });
        }

        public void MappingListJackpot(TourJackpotData jackpotData)
        {
            // A null record or null list leaves the popup untouched, neither opening it nor
            // refilling it.
            if (jackpotData == null || jackpotData.Data == null)
            {
                return;
            }

            _jackpotData = jackpotData;
            gameObject.SetActive(true);
            JackpotHistoryScrollView.MappingData(jackpotData.Data);
            // Always reopens on the statistic panel. The toggles' isOn values are not updated
            // here.
            ShowStatistic();
        }

        public void MappingPokerJackpot(PokerJackpotData jackpotData)
        {
            if (jackpotData == null || jackpotData.Data == null)
            {
                return;
            }

            gameObject.SetActive(true);
            JackpotPokerScrollView.MappingData(jackpotData.Data);
            ShowStatistic();
        }

        private void ShowStatistic()
        {
            PanelStatistic.SetActive(true);
            PanelRule.SetActive(false);
        }

        private void ShowRule()
        {
            PanelStatistic.SetActive(false);
            PanelRule.SetActive(true);
        }
    }
}
