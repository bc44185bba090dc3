/*
 * Paged tournament history. PokerPlayerHistory holds the row count, page counters and a list of
 * TournamentSession results. PokerHistoryDetail describes one tournament entry with its stake,
 * start time, rank, entry, prize and status. The Results list holds TournamentSession objects, and
 * PokerPlayerHistory does not reference PokerHistoryDetail.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Models.PokerTournament
{
    public class PokerPlayerHistory
    {
        public int TotalRow { set; get; }
        public int CurrentPage { set; get; }
        public List<TournamentSession> Results { set; get; }
        public int PageSize { set; get; }
    }

    public class PokerHistoryDetail
    {
        public long TournamentId        { set; get; }
        public int  RoomId              { set; get; }
        public long BetValue            { set; get; }
        public System.DateTime StartTime { set; get; }
        public int Rank { set; get; }
        public int Entry                { set; get; }
        public long PrizeValue          { set; get; }
        public long GameSessionId       { set; get; }
        /// <summary>
        /// A typed PlayerStatus and a plain int Status are both carried, and nothing here relates
        /// the two.
        /// </summary>
        public PlayerStatus PlayerStatus { set; get; }
        public int Status               { set; get; }
    }
}
