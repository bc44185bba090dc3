/*
 * Binds each tournament jackpot record to a JackpotHistoryElement row through that element's
 * MappingData.
 */
using Assets.Scripts.Models.PokerTournament;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class JackpotHistoryScrollView : ScrollViewHelper<JackpotHistoryElement, TourJackpotHistory>
    {
        public override void MappingElement(JackpotHistoryElement element, TourJackpotHistory data)
        {
            element.MappingData(data);
        }
    }
}
