/*
 * Five player states numbered from zero; Registered is the default value.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public enum PlayerStatus
    {
        Registered,
        Waiting,
        Playing,
        OutGame,
        RegisterLeave
    }
}
