/*
 * Two 64-bit amounts for a hand outcome: Refund and Revenue.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public class PokerResult
    {
        public long Refund  { get; set; }
        public long Revenue { get; set; }
    }
}
