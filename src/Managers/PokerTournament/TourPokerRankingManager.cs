using Assets.Scripts.Managers.Lobby.TourLobby;
using Assets.Scripts.Models.PokerTournament;
using UnityEngine;

namespace Assets.Scripts.Managers.PokerTournament
{
    /// <summary>
    /// The ranking panel of the tournament table: GetRanking asks the server for the tournament's
    /// players (the in-game form of Connector.GetTopPlayerPoker, first page) and lists them by
    /// rank, one row each with rank, nickname and chips.
    /// </summary>
    public class TourPokerRankingManager : MonoBehaviour
    {
        public TourPlayerScrollView RankingScrollView;

        /// <summary>
        /// Refreshes the list for the current session's tournament; TourPokerManager calls it
        /// before every hand.
        /// </summary>
        public void GetRanking()
        {
            GameManager.Instance.Connector.GetTopPlayerPoker(
                TourPokerManager.Instance.Session.TournamentID, MappingRanking, true);
        }

        private void MappingRanking(PokerTopPlayer topPlayer)
        {
            // Ranking's own order: by rank, ties by the higher prize. A reply without a list hides
            // the rows (ScrollViewHelper.MappingData).
            if (topPlayer.Data != null)
                topPlayer.Data.Sort();
            RankingScrollView.MappingData(topPlayer.Data);
        }
    }
}
