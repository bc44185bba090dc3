/*
 * Three configuration tiers: Alpha, Beta and Public, numbered zero to two.
 */
namespace Assets.Scripts.Models.Enums
{
    public enum EConfigType
    {
        Alpha,
        Beta,
        Public
    }
}
