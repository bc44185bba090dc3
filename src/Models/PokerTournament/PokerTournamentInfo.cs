/*
 * Tournament status: the tour session, player counts, the current and next LevelData, and the
 * remaining time.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public class PokerTournamentInfo
    {
        public TournamentSession TourInfo { set; get; }

        public int TotalPlayer { set; get; }

        public LevelData CurrentLevel { set; get; }

        public LevelData NextLevel { set; get; }

        public int RemainTime { set; get; }

        public int CurrentPlayer { set; get; }
    }
}
