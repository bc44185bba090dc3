/*
 * One product row in the shop: MapData copies a ProductIapModel into the texts, shows the row and
 * binds the buy button. A click passes the stored ProductId to ShopManager.Buy.
 */
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Models.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.Common.Shop
{
    public class ShopPriceElement : MonoBehaviour
    {
        [HideInInspector] public string ProductId;
        public Image ImgChip;
        public ShopManager.PriceType MoneyType;
        public Text TxtChip;
        public Text TxtVip;
        public Text TxtTotal;
        public Text TxtBonus;
        public Text TxtPrice;
        public Button BtnBuy;
        public GameObject X2Object;

        public void MapData(ProductIapModel product)
        {
            ProductId = product.ProductIapId;
            X2Object.SetActive(false);
            // Activation also marks the row as taken in ShopManager's pool.
            gameObject.SetActive(true);
            // Amounts above 10000 use the short form; 10000 and below use grouped digits.
            TxtChip.text = product.Amount > 10000 ? Utils.NumberShort(product.Amount) : Utils.NumberGroup(product.Amount);
            TxtVip.text = product.VIP.ToString("R");
            TxtBonus.text = product.VipBonus.ToString("R")+"VP";
            TxtTotal.text = product.Amount > 10000 ? Utils.NumberShort(product.Amount) : Utils.NumberGroup(product.Amount);
            TxtPrice.text = Utils.NumberGroup(product.VndAmount);
            // Rows are reused, so old listeners are cleared to keep one Buy per click.
            BtnBuy.onClick.RemoveAllListeners();
            BtnBuy.onClick.AddListener(Buy);
        }

        private void Buy()
        {
            ShopManager.Instance.Buy(ProductId);
        }
    }
}
