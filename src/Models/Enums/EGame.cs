/*
 * Games with explicit values; Poker is 13, so the numbering is not sequential.
 */
namespace Assets.Scripts.Models.Enums
{
    public enum EGame
    {
        None = 0,
        PokerTournament = 1,
        Poker = 13
    }
}
