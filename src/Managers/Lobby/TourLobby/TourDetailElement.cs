/*
 * Fills one row of a tournament detail list from a Ranking, writing nickname, prize, refund,
 * score, chips, last chips and last time as text, with amounts formatted by Utils.NumberGroup.
 * Ranks 1 to 3 also show a medal image taken from SprRank.
 */
using UnityEngine;
using Assets.Scripts.Models.PokerTournament;
using UnityEngine.UI;
namespace Assets.Scripts.Managers.Lobby.TourLobby
{
    public class TourDetailElement : MonoBehaviour {
        public Image ImgRank;
        public Text TxtRank;
        public Text TxtNickname;
        public Text TxtPrize;
        public Text Txtrefund;
        public Text TxtScore;
        public Text TxtChips;
        public Text TxtTime;
        public Text TxtLastChip;
        public Sprite[] SprRank = new Sprite[3];
        /// <summary>
        /// Method ánh xạ thông tin lên ô hiển thị
        /// </summary>
	    public void MapData(Ranking player){

            TxtNickname.text = player.Nickname;
            TxtPrize.text = Utils.NumberGroup(player.PrizeValue);
            Txtrefund.text = Utils.NumberGroup(player.RefundValue);
            TxtScore.text = Utils.NumberGroup(player.Score);
            TxtChips.text = Utils.NumberGroup(player.Chips);
            // Day/month/year with a 24-hour clock.
            TxtTime.text = player.LastTime.ToString("dd/MM/yyyy HH:mm");
            TxtLastChip.text = Utils.NumberGroup(player.LastChips);
            TxtRank.text = "" + player.Rank;
            // Rank 1 uses SprRank[0] and rank 3 uses SprRank[2]. Ranks 4 and above hide the image
            // instead.
            if (player.Rank < 4)
            {
                ImgRank.gameObject.SetActive(true);
                ImgRank.sprite = SprRank[player.Rank - 1];
            }
            else
            {
                ImgRank.gameObject.SetActive(false);
            }
        }
	}
}
