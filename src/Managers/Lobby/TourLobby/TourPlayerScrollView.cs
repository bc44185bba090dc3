/*
 * Lets ScrollViewHelper draw each Ranking item through TourPlayerElement.MappingData.
 */
using Assets.Scripts.Models.PokerTournament;
namespace Assets.Scripts.Managers.Lobby.TourLobby
{
    public class TourPlayerScrollView : ScrollViewHelper<TourPlayerElement, Ranking>
    {
        public override void MappingElement(TourPlayerElement element, Ranking data)
        {
            element.MappingData(data);
        }
    }
}
