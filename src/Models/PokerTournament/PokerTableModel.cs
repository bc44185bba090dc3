/*
 * One tournament table: session, tournament and room ids, the current players, a chip amount, and
 * an int for the time left in the level.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Models.PokerTournament
{
    public class PokerTableModel
    {

        public long GameSessionID { set; get; }
        public long TournamentID { set; get; }
        public List<PokerTablePlayer> CurrentPlayers { set; get; }
        public int RoomID { set; get; }
        public long Chips { set; get; }
        public int LevelRemainTime { set; get; }
    }
}
