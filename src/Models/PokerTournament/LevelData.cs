/*
 * One blind level: its id, small blind, big blind and ante, all ints.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public class LevelData
    {
        public int LevelID { set; get; }

        public int SmallBlind { set; get; }

        public int BigBlind { set; get; }

        public int Ante { set; get; }
    }
}
