/*
 * Per-player state within a poker hand: account, seat, status, round and total bets, last action,
 * cards, best hand, result, auto-action settings, chips and round flags. It also orders players by
 * hand through CompareTo, which reads BestHandInfo.Name on both players. Both players must
 * therefore have BestHandInfo set before a sort.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Models.Account;

namespace Assets.Scripts.Models.PokerTournament
{
    public class PlayerModel : IComparable<PlayerModel>
    {
        public long                  AccountId           { set; get; }

        public AccountModel          Account             { set; get; }

        public PlayerStatus          PlayerStatus        { set; get; }

        public int                   Position            { set; get; }

        public ConnectionStatus      ConnectionStatus    { set; get; }

        public bool                  IsNewPlayer         { set; get; }

        public long                  BetInRound          { set; get; }

        public long                  TotalBet            { set; get; }

        public PokerActions          LastAction          { set; get; }

        public List<Card>            Cards               { set; get; }

        public HandInfo              BestHandInfo        { set; get; }

        public PokerResult           Result              { set; get; }

        public PokerAuto             Auto                { set; get; }

        public PokerAutoDetail[]     AutoList            { set; get; }
        public long Chips { set; get; }
        public bool IsAllIn { set; get; }
        public bool IsFold { set; get; }
        public bool IsTalked { set; get; }
        public bool IsInRound { set; get; }

        /// <summary>
        /// Negates the comparison of the two FamilyName values, so List.Sort places the greater
        /// Name first. For example, if this player's Name compares greater than other's, the inner
        /// CompareTo is positive and the method returns a negative value, putting this player
        /// earlier. Equal names return 0, and List.Sort keeps no fixed order between such players.
        /// A null other, or a null BestHandInfo on either side, throws NullReferenceException.
        /// </summary>
        public int CompareTo(PlayerModel other)
        {
            return -BestHandInfo.Name.CompareTo(other.BestHandInfo.Name);
        }
    }
}
