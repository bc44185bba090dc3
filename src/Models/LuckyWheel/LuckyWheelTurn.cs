/*
 * Wraps a single int Balance for wheel turns, narrower than the long TurnBalance in
 * LuckyWheelResult.
 */
namespace Assets.Scripts.Models.LuckyWheel
{
    public class LuckyWheelTurn
    {
        public int Balance { set; get; }
    }
}
