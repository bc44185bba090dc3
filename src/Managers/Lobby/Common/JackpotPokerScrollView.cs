/*
 * Binds each poker jackpot record to a JackpotHistoryElement row through that element's
 * MapDataPoker.
 */
using Assets.Scripts.Models.Poker;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class JackpotPokerScrollView : ScrollViewHelper<JackpotHistoryElement, PokerJackpotHistory>
    {
        public override void MappingElement(JackpotHistoryElement element, PokerJackpotHistory data)
        {
            element.MapDataPoker(data);
        }
    }
}
