using System.Collections.Generic;

namespace Assets.Scripts.Models.PokerTournament
{
    /// <summary>
    /// Wrapper of the tournament history answer.
    /// </summary>
    public class TournamentHistory
    {
        public List<TournamentSession> Data { set; get; }
    }
}
