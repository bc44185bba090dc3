/*
 * Outcome of one wheel spin: spin id, prize value and the wheel position it landed on, several
 * balances, a float level and a numeric status. The class computes nothing itself.
 */
namespace Assets.Scripts.Models.LuckyWheel
{
    public class LuckyWheelResult
    {
        public long GoldBalance { set; get; }

        public long CoinBalance { set; get; }

        public int SpinID { set; get; }

        public long PrizeValue { set; get; }

        public int Position { set; get; }

        public long TurnBalance { set; get; }

        public long Balance { set; get; }

        public float Level { set; get; }

        public int ResponseStatus { set; get; }
    }
}
