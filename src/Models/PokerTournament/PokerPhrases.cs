namespace Assets.Scripts.Models.PokerTournament
{
    public enum PokerPhrases
    {
        Waiting,
        Dealer,
        PreFlop,
        Flop,
        Turn,
        River,
        Showdown,
        AfterShowdow,
        /// <summary>
        /// None is pinned at 9, skipping 8, so it stays fixed if phases shift.
        /// </summary>
        None = 9
    }
}
