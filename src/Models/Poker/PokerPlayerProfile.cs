/*
 * Cash-game statistics for one account in one game: counts of games, wins and championship tours,
 * prize totals, score and position, a raise rate, fold rates at each street, level, nickname and
 * registration IP.
 */
namespace Assets.Scripts.Models.Poker
{
    public class PokerPlayerProfile
    {
        public long AccountID { set; get; }

        public int GameID { set; get; }

        public int Totals { set; get; }

        public int Winners { set; get; }

        public int ChampionTours { set; get; }

        public long TotalPrizes { set; get; }

        public long MaxPrizes { set; get; }

        public int Score { set; get; }

        public int Position { set; get; }

        /// <summary>
        /// The rate fields are floats with no scale fixed here, so whether they hold fractions or
        /// percentages depends on whoever fills them.
        /// </summary>
        public float RaiseRate { set; get; }

        public float PreFlopFold { set; get; }

        public float FlopFold { set; get; }

        public float TurnFold { set; get; }

        public float RiverFold { set; get; }

        public string RegistrationIP { set; get; }

        public int Level { set; get; }

        public string Nickname { set; get; }
    }
}
