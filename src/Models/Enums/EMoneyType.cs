/*
 * Money types start at one: Gold is 1 and Chip is 2.
 */
namespace Assets.Scripts.Models.Enums
{
    public enum EMoneyType
    {
        Gold = 1,
        Chip = 2
    }
}
