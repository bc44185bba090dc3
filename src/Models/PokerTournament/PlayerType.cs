/*
 * Seat roles: Normal is zero, then Dealer, SmallBlind and BigBlind are 1 to 3.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public enum PlayerType
    {
        Normal,
        Dealer,
        SmallBlind,
        BigBlind
    }
}
