/*
 * Two plain records for daily tournaments. DailyTour gives a tour's id, begin and end times, prize
 * pool and entrant count. DailyChart gives one player's position, id, nickname and prize values.
 */
using System;

namespace Assets.Scripts.Models.Common
{
    public class DailyTour
    {
        public long TourID { set; get; }
        public DateTime BeginTime { set; get; }
        public DateTime EndTime { set; get; }
        public long      PrizePool      { set; get; }
        public int       TotalAccounts  { set; get; }
    }

    public class DailyChart
    {
        public long Position { set; get; }
        public int AccountID { set; get; }
        public string Nickname { set; get; }
        public long PrizeValue { set; get; }
        public long AwardPrizeValue { set; get; }
    }
}
