/*
 * Fills one row of the transaction list from a TransactionData record and activates it; Hide
 * deactivates the row.
 */
using Assets.Scripts.Models.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class TransactionElement : MonoBehaviour
    {
        public Text TxtSession;
        public Text TxtDate;
        public Text TxtService;
        public Text TxtChange;
        public Text TxtBalance;
        public Text TxtDescription;

        public void MappingData(TransactionData data)
        {
            // The date is written as day/month/year with 24-hour time. Amount and balance are
            // grouped by Utils.NumberGroupAll, and the transaction ID is prefixed with #.
            TxtDate.text = data.CreatedTime.ToString("dd/MM/yyyy HH:mm");
            TxtService.text = data.ServiceName;
            TxtChange.text = Utils.NumberGroupAll(data.Amount);
            TxtDescription.text = data.Description;
            TxtBalance.text = Utils.NumberGroupAll(data.Balance);
            TxtSession.text = "#" + data.TransID;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
