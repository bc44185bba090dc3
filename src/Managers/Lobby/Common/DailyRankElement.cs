/*
 * Fills one row of the daily ranking from a DailyChart entry. The current player's nickname is
 * shown in yellow, and a rank sprite appears only for places one to three.
 */
using System;
using Assets.Scripts.Models.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class DailyRankElement : MonoBehaviour
    {
        public Image ImgAvatar;
        public Image ImgRank;
        public Text TxtRank;
        public Text TxtNickname;
        public Text TxtScore;
        public Text TxtPrize;
        
        public void MapData(DailyChart data)
        {
            ImgRank.sprite = ConvertRank(data.Position);
            TxtRank.text = data.Position.ToString();
            TxtNickname.text = data.Nickname;
            // PrizeValue is shown divided by 100 and rounded to two places, so 12345 shows as
            // 123.45.
            TxtScore.text = Math.Round(data.PrizeValue/100f, 2) + string.Empty;
            TxtPrize.text = Utils.NumberGroup(data.AwardPrizeValue);
            TxtNickname.color = data.AccountID == GameManager.AccountInfo.AccountID ? Color.yellow : Color.white;
            gameObject.GetComponent<Image>().SetAlpha(0.5f);
        }

        private Sprite ConvertRank(long pos)
        {
            if (pos > 3)
            {
                ImgRank.gameObject.SetActive(false);
                return null;
            }
            ImgRank.gameObject.SetActive(true);
            // Places 1 to 3 map to sprite indexes 0 to 2.
            return DailyRankManager.Instance.SprRanks[pos - 1];
        }
    }
}
