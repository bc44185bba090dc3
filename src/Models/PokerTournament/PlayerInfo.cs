/*
 * A player's standing in a tournament session: tournament, session and room ids, balance,
 * free-entry flag, entry count, nickname, joined flag, and connection and play status.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public class PlayerInfo
    {
        public long TournamentID { set; get; }
        public long GameSessionID { set; get; }
        public string UniqueSessionID { set; get; }
        public long Balance { set; get; }
        public bool IsFree { set; get; }
        public long AccountID { set; get; }
        public int EnTry { set; get; }
        public string NickName { set; get; }
        public int RoomID { set; get; }
        public bool PlayerJoined { set; get; }
        public ConnectionStatus ConnectionStatus { set; get; }
        public PlayerStatus PlayerStatus { set; get; }
    }
}
