/*
 * Pairs an account id with a chip amount; GameSession lists these in _betsInRound.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public class PokerBlindAction
    {
        public long AccountID { set; get; }

        public long Chips { set; get; }
    }
}
