/*
 * Shows the transaction history. Four toggles choose a money type and a transaction type.
 * GetTransLog sends both values to the Connector, and MappingData passes the returned list to
 * TransactionScrollView. A load runs at Start, on every Show, and whenever a toggle turns on.
 */
using System.Collections.Generic;
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Models.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class TransactionLogManager : MonoBehaviour
    {
        public Toggle TgPlayChip;
        public Toggle TgInChip;
        public Toggle TgInCoin;
        public Toggle TgPlayCoin;
        public Text TxtPlayGame;
        public Text TxtIn;
        public Text TxtOut;
        public Button BtnClose;
        public TransactionScrollView TransactionScrollView;
        
        /// <summary>
        /// Both types start at 1 and keep their last values between calls. If no toggle is on, the
        /// previous selection is requested again.
        /// </summary>
        private int _moneyType = 1;
        private int _transType = 1;
        
        
        // Start is called before the first frame update
        void Start()
        {
            BtnClose.onClick.AddListener(Hide);
            TgPlayChip.onValueChanged.AddListener(GetTransLog);
            TgInChip.onValueChanged.AddListener(GetTransLog);
            TgInCoin.onValueChanged.AddListener(GetTransLog);
            TgPlayCoin.onValueChanged.AddListener(GetTransLog);
            GetTransLog(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
            GetTransLog(true);
        }

        private void GetTransLog(bool isOn)
        {
            // Toggles that switch off also call this with false. Those calls are ignored, so only
            // a toggle turning on triggers a request.
            if (!isOn)
                return;
            // Each toggle maps to a (transType, moneyType) pair: PlayChip (1,1), InCoin (2,2),
            // PlayCoin (1,2), InChip (2,1). If several toggles are on, the last check wins, so
            // InChip overrides the others.
            if (TgPlayChip.isOn)
            {
                _transType = 1;
                _moneyType = 1;
            }
            if (TgInCoin.isOn)
            {
                _transType = 2;
                _moneyType = 2;
            }
            if (TgPlayCoin.isOn)
            {
                _transType = 1;
                _moneyType = 2;
            }
            if (TgInChip.isOn)
            {
                _transType = 2;
                _moneyType = 1;
            }
            PopupManager.Instance.ShowLoading(5f);
            // The third argument is a constant 1. The 5-second loading popup is hidden in
            // MappingData when the list arrives.
            GameManager.Instance.Connector.GetTransactionLog(_moneyType, _transType, 1, MappingData);
        }

        /// <summary>
        /// The callback hides the loading popup and hands the whole list to the scroll view for
        /// display.
        /// </summary>
        private void MappingData(List<TransactionData> data)
        {
            InitContent();
            PopupManager.Instance.HideLoading();
            TransactionScrollView.MappingData(data);
        }

        private void InitContent()
        {
        }
    }
}
