/*
 * Drives the shop panel. Show opens it and picks the Chip or Gem tab, and each toggle change sets
 * CurType and asks the server for that type's product list. The reply lands in InitListItem. It
 * hides every row, sizes the scroll content, fills pooled rows from the template for the active
 * tab and passes the list to IapController.Init. Each row calls Buy, which forwards the product id
 * to IapController. IapController reads CurType again when it reports a purchase to the server.
 */
using System.Collections.Generic;
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Models.Common;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.Common.Shop
{
    public class ShopManager : BSingleton<ShopManager>
    {
        public enum PriceType
        {
            /// <summary>
            /// These int values are what GetListIapItem and CreateIapOrder receive.
            /// </summary>
            Chip = 0,
            Gem = 1
        }
        public Toggle TgChip;
        public Toggle TgGold;

        public ShopPriceElement TempGoldElement;
        public ShopPriceElement TempChipElement;
        /// <summary>
        /// Pools of rows cloned from the templates; a row is free while its GameObject is inactive.
        /// </summary>
        [HideInInspector] public List<ShopPriceElement> LsGoldElements;
        [HideInInspector] public List<ShopPriceElement> LsChipElements;
        public List<Sprite> SprGold;
        public List<Sprite> SprChip;
        public RectTransform RectContent;
        public Text TxtLabelChip;
        public IapController IapController;
        [HideInInspector] public PriceType CurType;

        private void Start()
        {
            // Both toggles share one handler, which ignores its argument and reads TgChip.isOn
            // instead.
            TgChip.onValueChanged.AddListener(OnClickToggle);
            TgGold.onValueChanged.AddListener(OnClickToggle);
        }

        public void Show(bool isChip)
        {
            gameObject.SetActive(true);
            if (isChip)
            {
                TgChip.isOn = true;
            }
            else
            {
                TgGold.isOn = true;
            }
            // Called directly because setting isOn to the value it already has raises no
            // onValueChanged, so reopening the same tab still reloads.
            OnClickToggle(isChip);
        }

        private void OnClickToggle(bool isOn)
        {
            CurType = TgChip.isOn ? PriceType.Chip : PriceType.Gem;

            // InitListItem handles the reply asynchronously.
            GameManager.Instance.Connector.GetListIapItem(0, (int) CurType, InitListItem);
            TxtLabelChip.text = CurType == PriceType.Chip ? "Chip" : "Gem";
        }
        private void InitListItem(List<ProductIapModel> lsProduct)
        {
            ClearContent();
            // A null or empty reply shows a maintenance notice and leaves IapController untouched.
            if (lsProduct == null || lsProduct.Count <= 0)
            {
                PopupManager.Instance.ShowFlashMessage("Hệ thống Shop đang bảo trì, mời bạn quay lại sau", 3);
            }
            else
            {
                // Each row gets 90 units of height, e.g. 6 products make the content 540 tall; the
                // width is kept.
                RectContent.sizeDelta = new Vector2(RectContent.sizeDelta.x, lsProduct.Count * 90);
                for (var i = 0; i < lsProduct.Count; i++)
                {
                    // The tab is read again here, so a reply that arrives after a tab switch is
                    // drawn with the new tab's template.
                    var ele = TgChip.isOn ? GetChipPriceElement() : GetGoldPriceElement();
                    ele.MapData(lsProduct[i]);
                }

                IapController.Init(lsProduct);
            }
        }
        public void Buy(string prodcut)
        {
            IapController.InitiatePurchase(prodcut);
        }
        #region private func

        private ShopPriceElement GetGoldPriceElement()
        {
            for (var i = 0; i < LsGoldElements.Count; i++)
                if (!LsGoldElements[i].gameObject.activeInHierarchy)
                    return LsGoldElements[i];
            // No free row, so the template is cloned under the same parent. It stays inactive
            // until MapData activates it, so MapData must run before the next request or the same
            // row is handed out again.
            var newEle = Instantiate(TempGoldElement);
            newEle.transform.SetParent(TempGoldElement.transform.parent);
            newEle.transform.localPosition = Vector3.zero;
            newEle.transform.localScale = Vector3.one;
            newEle.gameObject.SetActive(false);
            LsGoldElements.Add(newEle);
            return newEle;
        }

        private ShopPriceElement GetChipPriceElement()
        {
            for (var i = 0; i < LsChipElements.Count; i++)
                if (!LsChipElements[i].gameObject.activeInHierarchy)
                    return LsChipElements[i];
            var newEle = Instantiate(TempChipElement);
            newEle.transform.SetParent(TempChipElement.transform.parent);
            newEle.transform.localPosition = Vector3.zero;
            newEle.transform.localScale = Vector3.one;
            newEle.gameObject.SetActive(false);
            LsChipElements.Add(newEle);
            return newEle;
        }

        /// <summary>
        /// Deactivating returns every row of both pools to the free state.
        /// </summary>
        private void ClearContent()
        {
            foreach (var ele in LsChipElements) ele.gameObject.SetActive(false);
            foreach (var ele in LsGoldElements) ele.gameObject.SetActive(false);
        }
        #endregion

    }
}
