/*
 * Shows one prize row for a Ranking: nickname, grouped prize value, and either a medal icon or the
 * rank number.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Models.PokerTournament;
using UnityEngine.UI;
namespace Assets.Scripts.Managers.Lobby.TourLobby
{
    public class TourPrizeElement : MonoBehaviour
    {
        public Image IconRank;
        public Text TxtRank;
        public Text TxtNickname;
        public Text TxtPrize;
        public List<Sprite> SpRanks;
        public void MappingData(Ranking player)
        {
            // The icon and the rank text are mutually exclusive. Ranks 1 to 3 show SpRanks[Rank -
            // 1] and hide the number; other ranks show the number and hide the icon.
            if (player.Rank < 4)
            {
                IconRank.gameObject.SetActive(true);
                TxtRank.gameObject.SetActive(false);
                IconRank.sprite = SpRanks[player.Rank - 1];
            }
            else
            {
                IconRank.gameObject.SetActive(false);
                TxtRank.gameObject.SetActive(true);
                TxtRank.text = "" + player.Rank;
            }
            TxtPrize.text = Utils.NumberGroup(player.PrizeValue);
            TxtNickname.text = player.Nickname;
        }
    }
}
