/*
 * Turn timer holding time and total time as ints, plus the PokerState they apply to.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public class PokerTimer
    {
        public int Time { set; get; }

        public int TotalTime { set; get; }

        public PokerState State { set; get; }

    }
}
