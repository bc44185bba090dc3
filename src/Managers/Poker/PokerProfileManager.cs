using Assets.Scripts.Managers.CommonCardGame;

namespace Assets.Scripts.Managers.Poker
{
    /// <summary>
    /// The profile panel of the cash table (PokerManager.PokerProfileManager), opened by
    /// PokerManager.ShowProfile when a seat's avatar is clicked. It shows what
    /// CardGameProfileManager shows, as the tournament table's panel does.
    /// </summary>
    public class PokerProfileManager : CardGameProfileManager
    {
    }
}
