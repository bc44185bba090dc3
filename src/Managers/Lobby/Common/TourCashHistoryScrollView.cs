/*
 * Lets ScrollViewHelper fill TourCashHistoryElement rows with DailyTour items through the row's
 * MapData.
 */
using Assets.Scripts.Models.Common;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class TourCashHistoryScrollView : ScrollViewHelper<TourCashHistoryElement,DailyTour>
    {
        public override void MappingElement(TourCashHistoryElement element, DailyTour data)
        {
            element.MapData(data);
        }
    }
}
