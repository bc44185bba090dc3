/*
 * One ranking row with tournament, rank, account, chips, prize, refund, status, entry and score
 * fields; CompareTo fixes the order of rows.
 */
using System;

namespace Assets.Scripts.Models.PokerTournament
{
    public class Ranking : IComparable<Ranking>
    {
        public long TournamentID { set; get; }

        public int Rank { set; get; }

        public int AccountID { set; get; }

        public string Nickname { set; get; }

        public long Chips { set; get; }

        public DateTime LastTime { set; get; }

        public long LastChips { set; get; }

        public long PrizeValue { set; get; }

        public string TextValue { set; get; }

        public long RefundValue { set; get; }

        public string AvatarID { set; get; }

        public int Status { set; get; }

        public int Entry { set; get; }

        public int Score { set; get; }

        /// <summary>
        /// Sorts by Rank ascending, and for equal ranks by PrizeValue descending. Ranks 2 and 3
        /// order 2 first, while two rank-1 rows with prizes 300 and 100 put the 300 row first. Rows
        /// equal in both fields return 0, and a null other throws NullReferenceException.
        /// </summary>
        public int CompareTo(Ranking other)
        {
            if (Rank == other.Rank)
            {
                return -PrizeValue.CompareTo(other.PrizeValue);
            }
            return Rank.CompareTo(other.Rank);
        }
    }
}
