/*
 * Lets ScrollViewHelper draw each Ranking item through TourPrizeElement.MappingData.
 */
using Assets.Scripts.Models.PokerTournament;

namespace Assets.Scripts.Managers.Lobby.TourLobby
{
    public class TourPrizeScrollView : ScrollViewHelper<TourPrizeElement,Ranking>
    {
        public override void MappingElement(TourPrizeElement element, Ranking data)
        {
            element.MappingData(data);
        }
    }
}
