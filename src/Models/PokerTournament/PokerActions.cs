/*
 * Waiting is -1; the others count up from Check 1 to Ant 9.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public enum PokerActions
    {
        Waiting = -1,
        Check = 1,
        Bet,
        Call,
        Raise,
        Fold,
        AllIn,
        Flip,
        Blind,
        Ant
    }
}
