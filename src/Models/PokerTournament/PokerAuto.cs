/*
 * Five auto-action choices; None is zero and therefore the default.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public enum PokerAuto
    {
        None,
        CheckOrFold,
        Call,
        Check,
        Fold
    }
}
