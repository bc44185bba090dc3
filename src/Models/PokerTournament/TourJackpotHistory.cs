/*
 * Log entry for one tournament jackpot award: log id, account, tournament, session and room, bet,
 * prize, jackpot fund, a Data string and creation time.
 */
using System;

namespace Assets.Scripts.Models.PokerTournament
{
    public class TourJackpotHistory
    {
        public long LogID {set; get; }

        public long AccountID {set; get; }

        public string Username {set; get; }

        public string Nickname {set; get; }

        public long TournamentID {set; get; }

        public long GameSessionID {set; get; }

        public int RoomID {set; get; }

        public long BetValue {set; get; }

        public long PrizeValue {set; get; }

        public long JackpotFund {set; get; }

        /// <summary>
        /// A free-form string that this class does not parse.
        /// </summary>
        public string Data {set; get; }

        public DateTime CreatedTime { set; get; }
    }
}
