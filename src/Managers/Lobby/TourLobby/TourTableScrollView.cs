/*
 * Lets ScrollViewHelper draw each PokerTableModel through TourTableElement.MapData.
 */
using Assets.Scripts.Models.PokerTournament;

namespace Assets.Scripts.Managers.Lobby.TourLobby
{
    public class TourTableScrollView : ScrollViewHelper<TourTableElement,PokerTableModel>
    {
        public override void MappingElement(TourTableElement element, PokerTableModel data)
        {
            element.MapData(data);
        }
    }
}
