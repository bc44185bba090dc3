/*
 * One round action with its Amount, carried alongside BetInRound.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public class PokerRoundDetail
    {
        public PokerActions Action { get; set; }
        public long Amount { set; get; }
        public long BetInRound { set; get; }
    }
}
