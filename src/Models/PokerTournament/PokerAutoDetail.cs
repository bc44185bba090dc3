/*
 * One auto-action option with a Valid flag and a long Value.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public class PokerAutoDetail
    {
        public PokerAuto Action { set; get; }
        public bool      Valid  { set; get; }
        public long      Value  { set; get; }
    }
}
