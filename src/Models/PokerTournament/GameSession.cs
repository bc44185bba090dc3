/*
 * Snapshot of one poker game session on a table. It holds the table and tournament identity, stake
 * and blinds, dealer, community cards, pots, the seated PlayerModel list and the current turn
 * state. The object holds data only, and every list property is null until assigned.
 */
using System.Collections.Generic;
using Assets.Scripts.Models.Enums;

namespace Assets.Scripts.Models.PokerTournament
{
    public class GameSession
    {
        public string               Name                { set; get; }

        public EMoneyType           MoneyType           { set; get; }

        public long                 OwnerId             { set; get; }

        public int                  MinBet              { set; get; }

        public List<long>           ListWinnerIDs        { set; get; }

        public PokerPhrases         Phrase              { set; get; }

        public long GameSessionID { set; get; }

        public long TournamentID { set; get; }

        public int RoomID { set; get; }

        public List<Card>  CommunityCards { set; get; }

        public long Dealer { set; get; }

        public int BigBlind { set; get; }

        public long TempPot { set; get; }

        public string UniqueSessionID { set; get; }

        /// <summary>
        /// A list of long values kept as given; this class neither orders nor sums it.
        /// </summary>
        public List<long> PotAllInSplit { set; get; }

        public bool IsFake { set; get; }

        public int RemainTime { set; get; }

        public List<PlayerModel> Players { set; get; }

        public long GamePot { set; get; }

        /// <summary>
        /// Per-account chip amounts for the round, held as PokerBlindAction pairs.
        /// </summary>
        public List<PokerBlindAction> _betsInRound { set; get; }

        /// <summary>
        /// A PokerState naming the account to act, its default action and the allowed actions, each
        /// with a Min and a Max.
        /// </summary>
        public PokerState CurrentState { set; get; }
    }
}
