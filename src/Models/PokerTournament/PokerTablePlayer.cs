/*
 * A seated player's table row: id, nickname, seat, avatar, chips and an int connection status.
 */
using System;

namespace Assets.Scripts.Models.PokerTournament
{
    public class PokerTablePlayer : IComparable<PokerTablePlayer>
    {
        public long AccountID { set; get; }

        public string NickName { set; get; }

        public int Position { set; get; }

        public string AvatarID { set; get; }

        public long Chips { set; get; }

        public int ConnectionStatus { set; get; }

        /// <summary>
        /// Orders by Chips ascending, so a player with 500 chips sorts before one with 1200. Equal
        /// stacks return 0, and a null other throws NullReferenceException.
        /// </summary>
        public int CompareTo(PokerTablePlayer other)
        {
            return Chips.CompareTo(other.Chips);
        }
    }
}
