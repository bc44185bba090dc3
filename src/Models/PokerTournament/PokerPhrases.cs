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
        EndGame,
        /// <summary>
        /// None is pinned at 9, so it stays fixed if phases shift.
        /// </summary>
        None = 9
    }
}
