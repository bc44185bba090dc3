/*
 * Declares four int-backed enums with no behavior of their own.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public enum Suite
    {
        /// <summary>
        /// Members sit 13 apart, so adding 0–12 to each gives the disjoint ranges 0–12, 13–25,
        /// 26–38 and 39–51.
        /// </summary>
        BICH = 0,
        TEP = 13,
        RO = 26,
        CO = 39
    }
    public enum RegisterStatus
    {
        None = 0,
        Registered = 1,
        PlayerLost = 2,
        Playing = 3,
        ExpizeTime = 4,
        Finished = 5,
        Canceled = 6,
    }

    public enum TourStatus
    {
        /// <summary>
        /// Registrable is -1, so default(TourStatus) is Running, not Registrable.
        /// </summary>
        Registrable = -1,
        Running = 0,
        Closed = 1,
        Canceled = 2
    }

    public enum TournamentStatus
    {
        /// <summary>
        /// With implicit numbering, Creating is 0 and the default, and inserting a member shifts
        /// the values of those after it.
        /// </summary>
        Creating,

        Matched,

        Playing,

        Paused,

        Finished,
        Canceled
    }
}
