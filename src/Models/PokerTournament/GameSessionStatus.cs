/*
 * Five session states numbered zero to four; Waiting is the default.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public enum GameSessionStatus
    {
        Waiting,
        Playing,
        Paused,
        Finished,
        Canceled
    }
}
