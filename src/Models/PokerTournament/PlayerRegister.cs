/*
 * Tournament registration result: account, room, level, TounamentID and session ids, balance and
 * entry count, plus an int ResponseStatus.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public class PlayerRegister
    {
        public long AccountID { set; get; }
        public int RoomID { set; get; }
        public int LevelID { set; get; }
        public long TounamentID { set; get; }
        public long Balance { set; get; }
        public long Entry { set; get; }
        public long GameSessionID { set; get; }
        public int ResponseStatus { set; get; }
    }
}
