/*
 * Describes one in-app purchase product: its store id, in-game amount, VIP values, a total and two
 * prices. VndAmount is an int and UsdCost is a float.
 */
namespace Assets.Scripts.Models.Common
{
    public class ProductIapModel
    {
        public string ProductIapId { set; get; }

        public long Amount { set; get; }

        public float VIP { set; get; }

        public int Total { set; get; }

        public float VipBonus { set; get; }

        public int VndAmount { set; get; }

        public float UsdCost { set; get; }
    }
}
