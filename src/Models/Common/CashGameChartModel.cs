/*
 * Describes one page of a cash-game chart. The outer model carries paging counters and a list of
 * rows, and each CashGameChartData row holds a player's position, identity, amount, score and
 * prize. Data is null if nothing assigns it.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Models.Common
{
    public class CashGameChartModel
    {
        public int Total { set; get; }
        public int Page { set; get; }
        public int PageSize { set; get; }
        public int Type { set; get; }
        public List<CashGameChartData> Data { get; set; }

        /// <summary>
        /// These three values sit apart from the rows in Data, and nothing in this class links them
        /// to any particular row.
        /// </summary>
        public int Position { set; get; }
        public long Amount { set; get; }
        public int Month { set; get; }
    }

    public class CashGameChartData
    {
        public int Position { get; set; }
        public long AccountId { get; set; }
        public string Username { get; set; }
        public string Nickname { get; set; }
        public long Amount { get; set; }
        public long Score { set; get; }

        public long PrizeValue { set; get; }
    }
}
