/*
 * User progress states, explicitly numbered from NotLogin 0 to InGame 3.
 */
namespace Assets.Scripts.Models.Enums
{
    public enum EUserState
    {
        NotLogin = 0,
        NotChooseGame = 1,
        NotChooseRoom = 2,
        InGame = 3
    }
}
