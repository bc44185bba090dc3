using System;
using Common.Models.ConfigGame;

namespace Assets.Scripts.Models.PokerTournament
{
    /// <summary>
    /// One tournament as the lobby lists it. RoomID is the tournament type, which picks the
    /// server prefix; the times left are in seconds.
    /// </summary>
    public class TournamentSession
    {
        public long TournamentID { set; get; }

        public ETourType RoomID { set; get; }

        public TourStatus Status { set; get; }

        /// <summary>
        /// The asking account's place in the tournament: not registered, registered, playing...
        /// </summary>
        public RegisterStatus AccountStatus { set; get; }

        public long BetValue { set; get; }

        public long PrizeValue { set; get; }

        public long Chips { set; get; }

        public int Entry { set; get; }

        public int Players { set; get; }

        public int RemainTime { set; get; }

        public int RemainCloseTime { set; get; }

        public DateTime StartTime { set; get; }

        public DateTime EndRegisterTime { set; get; }

        public DateTime CloseTime { set; get; }
    }
}
