/*
 * Pairs a long Id with a ConnectionStatus.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public class PokerPlayerStatus
    {
        public long Id { set; get; }
        public ConnectionStatus Status { set; get; }
    }
}
