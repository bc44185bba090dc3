/*
 * Guess, Facebook and Email login types, numbered zero to two.
 */
namespace Assets.Scripts.Models.Enums
{
    public enum ELoginType
    {
        Guess,
        Facebook,
        Email
    }
}
