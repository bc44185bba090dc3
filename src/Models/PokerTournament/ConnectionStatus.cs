/*
 * Two connection states; Disconnected is zero and therefore the default.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public enum ConnectionStatus
    {
        Disconnected,
        Connected
    }
}
