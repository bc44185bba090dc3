/*
 * Tournament statistics for one account: tours played, won and championed, prize totals, score,
 * position, raise and fold rates, level and registration IP.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public class PokerTournamentProfile
    {
        public long AccountID { set; get; }

        public int TotalTours { set; get; }

        public int WinnerTours { set; get; }

        public int ChampionTours { set; get; }

        public long TotalPrizes { set; get; }

        public long MaxPrizes { set; get; }

        public long Score { set; get; }

        public int Position { set; get; }

        public double RaiseRate { set; get; }

        public double PreFlopFold { set; get; }

        public double FlopFold { set; get; }

        public double TurnFold { set; get; }

        public double RiverFold { set; get; }

        public int Level { set; get; }

        /// <summary>
        /// Unlike PokerPlayerProfile, the rates here are doubles and Score is a long.
        /// </summary>
        public string RegistrationIP { set; get; }
    }
}
