/*
 * A viewer row in which Position and ConnectionStatus are held as strings.
 */
using System;

namespace Assets.Scripts.Models.PokerTournament
{
    public class PokerViewer : IComparable<PokerViewer>
    {
        public string NickName { set; get; }

        public string Position { set; get; }

        public string AvatarID { set; get; }

        public long Chips { set; get; }

        public string ConnectionStatus { set; get; }

        /// <summary>
        /// Sorts by Chips ascending, so 300 comes before 900. A null other throws
        /// NullReferenceException.
        /// </summary>
        public int CompareTo(PokerViewer other)
        {
            return Chips.CompareTo(other.Chips);
        }
    }
}
