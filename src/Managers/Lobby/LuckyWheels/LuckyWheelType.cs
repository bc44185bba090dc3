/*
 * Names the two lucky wheel kinds: Daily is zero and Gem is one.
 */
namespace Assets.Scripts.Managers.Lobby.LuckyWheels
{
    public enum LuckyWheelType
    {
        Daily,
        Gem
    }
}
