namespace Assets.Scripts.Models.PokerTournament
{
    /// <summary>
    /// The tournament state sent to a table: players left of all, the level and the seconds to
    /// the next one.
    /// </summary>
    public class TournamentInfo
    {
        public int CurrentAccounts { set; get; }

        public int TotalPlayer { set; get; }

        public LevelData Level { set; get; }

        public int RemainTime { set; get; }
    }
}
