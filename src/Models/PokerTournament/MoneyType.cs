/*
 * Two tournament currency kinds: COIN is zero and GEM is one.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public enum MoneyType
    {
        COIN,
        GEM
    }
}
