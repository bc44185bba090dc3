/*
 * Log entry kinds: None is zero, then Dealer 1 through Finish 8.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public enum PokerLogType
    {
        None,
        Dealer,
        DealPrivate,
        ActionPreFlop,
        ActionFlop,
        ActionTurn,
        ActionRiver,
        Showdown,
        Finish
    }
}
