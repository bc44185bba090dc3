/*
 * Lets ScrollViewHelper fill TourCashElement rows with DailyChart items through the row's MapData.
 */
using Assets.Scripts.Models.Common;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class TourCashScrollView : ScrollViewHelper<TourCashElement,DailyChart>
    {
        public override void MappingElement(TourCashElement element, DailyChart data)
        {
            element.MapData(data);
        }
    }
}
