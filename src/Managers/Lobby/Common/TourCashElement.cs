/*
 * Shows a DailyChart's prize value on a list row and passes 0.5 and 0 to Utils.SetAlpha for the
 * row's Image.
 */
using Assets.Scripts.Models.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class TourCashElement : MonoBehaviour
    {
        public Text TxtPrize;

        public void MapData(DailyChart data)
        {
            TxtPrize.text = Utils.NumberGroup( data.AwardPrizeValue);
            Utils.SetAlpha(gameObject.GetComponent<Image>(), 0.5f, 0);
        }

        public void OnClickTour()
        {
        }
    }
}
