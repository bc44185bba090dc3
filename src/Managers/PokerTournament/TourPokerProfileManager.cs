using Assets.Scripts.Managers.CommonCardGame;

namespace Assets.Scripts.Managers.PokerTournament
{
    /// <summary>
    /// The profile panel of the tournament table (PopupTourPokerManager.ProfileManager), opened by
    /// PopupTourPokerManager.ShowProfile when a seat's avatar is clicked. It shows what
    /// CardGameProfileManager shows, as the cash table's panel does.
    /// </summary>
    public class TourPokerProfileManager : CardGameProfileManager
    {
    }
}
