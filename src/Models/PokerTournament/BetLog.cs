/*
 * Pairs an account id with a bet amount, both 64-bit.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public class BetLog
    {
        public long AccountId { set; get; }
        public long Amount    { set; get; }
    }
}
