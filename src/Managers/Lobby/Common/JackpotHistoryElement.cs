/*
 * Fills one jackpot history row from either a tournament or a poker jackpot record, setting the
 * time, nickname, session or room number, bet, prize and a set of card images. Both mapping
 * methods follow the same steps and differ only in which fields they read. The comma-separated
 * card string is parsed into sprite indices, and the cards are shown only when at least five
 * usable indices come out.
 */
using System.Collections.Generic;
using Assets.Scripts.Models.Poker;
using Assets.Scripts.Models.PokerTournament;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class JackpotHistoryElement : MonoBehaviour
    {
        public Text TxtTime;
        public Text TxtNickName;
        public Text TxtSession;
        public Text TxtBetValue;
        public Text TxtPrize;
        public List<Image> ImgCards;
        public List<Sprite> SpCards;

        public void MappingData(TourJackpotHistory data)
        {
            // Written as 24-hour time followed by day/month/year.
            TxtTime.text = data.CreatedTime.ToString("HH:mm dd/MM/yyyy");
            TxtNickName.text = data.Nickname;
            TxtSession.text = $"#{data.GameSessionID}";
            TxtBetValue.text = Utils.NumberGroup(data.BetValue);
            TxtPrize.text = $"+{Utils.NumberGroup(data.PrizeValue)}";
            string[] lstIdCard = data.Data.Split(',');
            List<int> lstInt = new List<int>();
            foreach (string s in lstIdCard)
            {
                int cardIndex;
                // Tokens that are not integers are skipped, so "3,12,x,40,51,7" yields 3, 12, 40,
                // 51, 7, which is five usable cards.
                if (int.TryParse(s, out cardIndex))
                {
                    lstInt.Add(cardIndex);
                }
            }

            // With fewer than five parsed indices, the card images keep whatever sprites they
            // already had.
            if (lstInt.Count < 5)
            {
                return;
            }

            for (int i = 0; i < lstInt.Count; i++)
            {
                // Each parsed value is a position in SpCards, and ImgCards needs at least as many
                // slots as there are parsed values.
                ImgCards[i].sprite = SpCards[lstInt[i]];
            }
        }

        public void MapDataPoker(PokerJackpotHistory data)
        {
            TxtTime.text = data.CreatedTime.ToString("HH:mm dd/MM/yyyy");
            TxtNickName.text = data.Nickname;
            TxtSession.text = $"#{data.GameRoomID}";
            TxtBetValue.text = Utils.NumberGroup(data.ParValue);
            TxtPrize.text = $"+{Utils.NumberGroup(data.PrizeValue)}";
            // Uses the same parsing and five-card rule as MappingData, applied to CardData.
            string[] lstIdCard = data.CardData.Split(',');
            List<int> lstInt = new List<int>();
            foreach (string s in lstIdCard)
            {
                int cardIndex;
                if (int.TryParse(s, out cardIndex))
                {
                    lstInt.Add(cardIndex);
                }
            }

            // Below five indices the row keeps its earlier card sprites.
            if (lstInt.Count < 5)
            {
                return;
            }

            for (int i = 0; i < lstInt.Count; i++)
            {
                ImgCards[i].sprite = SpCards[lstInt[i]];
            }
        }
    }
}
