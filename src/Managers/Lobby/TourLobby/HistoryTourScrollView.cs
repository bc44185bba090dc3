/*
 * Fills a scroll view of tournament history, handing each Ranking row to its TourDetailElement to
 * map itself.
 */
using Assets.Scripts.Models.PokerTournament;

namespace Assets.Scripts.Managers.Lobby.TourLobby
{
    public class HistoryTourScrollView : ScrollViewHelper<TourDetailElement, Ranking>
    {

        #region PUBLIC

        public override void MappingElement(TourDetailElement element, Ranking data)
        {
            element.MapData(data);
        }

        #endregion

    }
}
