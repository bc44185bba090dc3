/*
 * Binds each DailyChart record to a DailyRankElement row by passing the data to that element's
 * MapData.
 */
using Assets.Scripts.Models.Common;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class DailyRankScrollView : ScrollViewHelper<DailyRankElement, DailyChart>
    {
        public override void MappingElement(DailyRankElement element, DailyChart data)
        {
            element.MapData(data);
        }
    }
}
