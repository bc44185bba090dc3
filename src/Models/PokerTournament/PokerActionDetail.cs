/*
 * One action a player may take, with the Min and Max amounts allowed for it.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public class PokerActionDetail
    {
        public PokerActions Action { set; get; }
        public long         Min    { set; get; }
        public long         Max    { set; get; }
    }
}
