/*
 * One page of Ranking rows with page, page size and Total.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Models.PokerTournament
{
    public class PokerTopPlayer
    {
        public int Page { set; get; }

        public int PageSize { set; get; }

        public List<Ranking> Data { set; get; }

        public int Total { set; get; }
    }
}
