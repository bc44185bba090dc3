/*
 * Binds each CashGameChartData record to a RankElement row by calling that element's MapData.
 */
using Assets.Scripts.Models.Common;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class RankScrollView : ScrollViewHelper<RankElement, CashGameChartData>
    {
        public override void MappingElement(RankElement element, CashGameChartData data)
        {
            element.MapData(data);
        }
    }
}
