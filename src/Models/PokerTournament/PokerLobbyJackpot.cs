/*
 * Wraps a single 64-bit jackpot value.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public class PokerLobbyJackpot
    {
        public long JackPot { set; get; }
    }
}
