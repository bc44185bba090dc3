/*
 * Jackpot payload: an Accounts string, the hand FamilyName, the current and new fund values, and a
 * prize. prizeValue keeps its lowercase name.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public class PokerJackpot
    {
        public string Accounts { set; get; }
        public FamilyName FamilyName { set; get; }
        public long JackpotFund_Current { set; get; }
        public long JackpotFund_New { set; get; }
        public long prizeValue { set; get; }
    }
}
