/*
 * One page of PokerJackpotHistory entries together with its page number, page size and a Total
 * count.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Models.Poker
{
    public class PokerJackpotData
    {
        public int Page               { set; get; }

        public int PageSize           { set; get; }

        public List<PokerJackpotHistory> Data { set; get; }

        public int Total              { set; get; }
    }
}
