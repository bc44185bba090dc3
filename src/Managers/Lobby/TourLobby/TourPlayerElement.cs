/*
 * Shows one Ranking as a compact player row with rank, nickname and grouped chip count. Ranks 1 to
 * 3 also get a medal sprite.
 */
using UnityEngine;
using Assets.Scripts.Models.PokerTournament;
using UnityEngine.UI;
namespace Assets.Scripts.Managers.Lobby.TourLobby
{
    public class TourPlayerElement : MonoBehaviour
    {
        public Text TxtRank;
        public Text TxtPlayer;
        public Text TxtChip;
        public Image ImgRank;
        public Sprite[] SprRank = new Sprite[3];

        public void MappingData(Ranking player)
        {
            TxtRank.text = "" + player.Rank;
            TxtPlayer.text = player.Nickname;
            TxtChip.text = Utils.NumberGroup(player.Chips);
            // Rank 2 selects SprRank[1]. For rank 4 and above the medal is turned off rather than
            // left showing.
            if (player.Rank < 4)
            {
                ImgRank.gameObject.SetActive(true);
                ImgRank.sprite = SprRank[player.Rank - 1];
            }else
            {
                ImgRank.gameObject.SetActive(false);
            }
        }
    }
}
