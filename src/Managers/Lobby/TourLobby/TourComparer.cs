/*
 * Three comparers order tournament sessions for sorting. The first sorts by remaining time, then
 * close time, then prize. The second sorts by prize, then remaining time. The third sorts by Entry
 * in descending order.
 */
using System.Collections.Generic;
using Assets.Scripts.Models.PokerTournament;

namespace Assets.Scripts.Managers.Lobby.TourLobby
{

    public class TourTimeComparer : IComparer<TournamentSession>
    {
        #region PUBLIC

        public int Compare(TournamentSession x, TournamentSession y)
        {
            // A null session comes first, whichever argument it is.
            if (x == null)
            {
                return y == null ? 0 : -1;
            }

            if (y == null)
            {
                return 1;
            }
            if(x.RemainTime != y.RemainTime)
            {
                return x.RemainTime.CompareTo(y.RemainTime);
            }
            
            // Sessions with equal remaining time fall back to close time, and only those equal on
            // both are ordered by prize, all ascending.
            return x.CloseTime == y.CloseTime ? x.PrizeValue.CompareTo(y.PrizeValue)  : x.CloseTime.CompareTo(y.CloseTime);
        }

        #endregion

    }
    public class TourPrizeComparer : IComparer<TournamentSession>
    {
        #region PUBLIC

        public int Compare(TournamentSession x, TournamentSession y)
        {
            // A null session comes first, whichever argument it is.
            if (x == null)
            {
                return y == null ? 0 : -1;
            }

            if (y == null)
            {
                return 1;
            }
            // Ascending by prize; ties put the smaller remaining time first.
            return x.PrizeValue == y.PrizeValue ? x.RemainTime.CompareTo(y.RemainTime) : x.PrizeValue.CompareTo(y.PrizeValue);
        }

        #endregion

    }

    public class TourPlayerComparer : IComparer<TournamentSession>
    {
        #region PUBLIC

        public int Compare(TournamentSession x, TournamentSession y)
        {
            // A null session comes last, whichever argument it is.
            if (x == null)
            {
                return y == null ? 0 : 1;
            }

            if (y == null)
            {
                return -1;
            }

            // Negating the ascending result puts larger Entry values first; with 10 and 4,
            // CompareTo gives a positive value, negated to negative, so the 10 sorts ahead.
            return -x.Entry.CompareTo(y.Entry);
        }

        #endregion
    }
}
