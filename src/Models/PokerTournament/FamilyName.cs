/*
 * Poker hand ranks: None is zero, then HighCard 1 rising to RoyalFlush 10.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public enum FamilyName
    {
        None,
        HighCard,
        OnePair,
        TwoPair,
        ThreeOfAKind,
        Straight,
        Flush,
        FullHouse,
        FourOfAKind,
        StraightFlush,
        RoyalFlush
    }
}
