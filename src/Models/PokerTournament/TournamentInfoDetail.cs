namespace Assets.Scripts.Models.PokerTournament
{
    /// <summary>
    /// A tournament with the blinds of its current and next level and the asking account's
    /// registration (Account.Entry counts its entries).
    /// </summary>
    public class TournamentInfoDetail
    {
        public TournamentSession TourInfo { set; get; }

        public LevelData Level { set; get; }

        public LevelData NextLevel { set; get; }

        public PlayerRegister Account { set; get; }
    }
}
