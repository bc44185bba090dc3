/*
 * One page of TourJackpotHistory entries with page, page size and Total.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Models.PokerTournament
{
    public class TourJackpotData
    {
        public int Page { set; get; }

        public int PageSize { set; get; }

        public List<TourJackpotHistory> Data { set; get; }

        public int Total { set; get; }
    }
}
