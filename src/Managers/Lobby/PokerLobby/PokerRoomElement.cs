/*
 * Shows one poker room tile in the lobby. MapData derives the bet and buy-in labels from the room
 * type's integer value and wires the button, and MappingCcu updates the player count. A click
 * checks the chip balance before passing the room to the game manager's poker hub.
 */
using Assets.Scripts.Managers.Common;
using Common.Models.ConfigGame;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.PokerLobby
{
    public class PokerRoomElement : MonoBehaviour
    {
        #region VARIABLE

        public EPokerRoomType RoomType;

        public Text TxtBetValue;
        public Text TxtBuyIn;
        public Text TxtNumPlayer;

        public Button BtnRoom;

        #endregion


        #region PUBLIC

        public void MapData(EPokerRoomType roomType)
        {
            RoomType = roomType;

            // The enum's integer value is the base amount; with 100, the bet reads 100/200 and the
            // buy-in 2000/20000, each passed through NumberShort first.
            int roomValue = (int)roomType;
            
            TxtBetValue.text = string.Format("{0}/{1}", Utils.NumberShort(roomValue), Utils.NumberShort(2 *  roomValue));
            TxtBuyIn.text = string.Format("{0}/{1}", Utils.NumberShort(20* roomValue), Utils.NumberShort(200*roomValue));
            gameObject.SetActive(true);

            Utils.ClickListener(BtnRoom, JoinRoom);
        }

        public void MappingCcu(int numPlayer)
        {
            TxtNumPlayer.text = numPlayer.ToString();
        }

        #endregion

        #region PRIVATE

        private void JoinRoom()
        {
            // The minimum is the lower buy-in bound, 20 times the room value, computed as long; a
            // short balance shows a 3-second message and returns.
            if (GameManager.AccountInfo.CoinBalance < 20L * (int)RoomType) {

                PopupManager.Instance.ShowFlashMessage($"Bạn không thể vào phòng này, bạn cần tối thiểu: {Utils.NumberGroup(20L * (int)RoomType)} {Assets.Scripts.Models.Enums.EMoneyType.Chip} để vào bàn", 3f);
                return;
            }

            GameManager.Instance.PokerRoomType = RoomType;
            GameManager.Instance.PokerMoneyType = Assets.Scripts.Models.Enums.EMoneyType.Chip;
            GameManager.Instance.PokerHub.Init(RoomType);

        }

        #endregion



    }
}
