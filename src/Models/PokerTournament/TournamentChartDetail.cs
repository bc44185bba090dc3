using System.Collections.Generic;

namespace Assets.Scripts.Models.PokerTournament
{
    /// <summary>
    /// Wrapper of the tournament chart detail answer.
    /// </summary>
    public class TournamentChartDetailData
    {
        public List<TournamentChartDetail> Data { set; get; }
    }

    /// <summary>
    /// One row of a tournament chart detail; no screen reads its values yet.
    /// </summary>
    public class TournamentChartDetail
    {
    }
}
