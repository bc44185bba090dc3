using System;

namespace Assets.Scripts.Models.PokerTournament
{
    /// <summary>
    /// One player's row in a tournament event chart: tournament, bet value, account, nickname,
    /// rank, entry total, a prize kept as a string, and the creation time.
    /// </summary>
    public class EventCharts
    {
        public long TournamentID  { set; get; }
        public int BetValue       { set; get; }
        public long AccountID     { set; get; }
        public string Nickname    { set; get; }
        public int Rank           { set; get; }
        public int EntryTotal     { set; get; }
        public string EventPrize  { set; get; }
        public DateTime CreatedTime { set; get; }
    }
}
