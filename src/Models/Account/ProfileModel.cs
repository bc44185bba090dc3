/*
 * Holds one account's game statistics, which CardGameProfileManager.ShowProfile writes into the
 * profile panel, with prizes and tour score grouped by dots.
 */
namespace Assets.Scripts.Models.Account
{
    /// <summary>
    /// Game statistics of one account; the fold and raise rates are percentages.
    /// </summary>
    public class ProfileModel
    {
        public string RegistrationIP { set; get; }

        public long MaxPrize { set; get; }

        public long TotalPrize { set; get; }

        public long ScoreTour { set; get; }

        public int WinnerTour { set; get; }

        public int PositionTour { set; get; }

        public int TotalSession { set; get; }

        /// <summary>
        /// The win rate is WinnerSession over TotalSession: 3 of 12 shows 25%, and 0 sessions shows
        /// 0%.
        /// </summary>
        public int WinnerSession { set; get; }

        public float PreFlopFold { set; get; }

        public float FlopFold { set; get; }

        public float TurnFold { set; get; }

        public float RiverFold { set; get; }

        public float RaiseRate { set; get; }
    }
}
