/*
 * Shows one tournament table row: session id, number of seated players, and the chips of the
 * lowest- and highest-ordered player.
 */
using UnityEngine;
using Assets.Scripts.Models.PokerTournament;
using UnityEngine.UI;
using System.Linq;

namespace Assets.Scripts.Managers.Lobby.TourLobby
{
    public class TourTableElement : MonoBehaviour
    {
        public Text TxtTable;
        public Text TxtPlayerNum;
        public Text TxtMinChip;
        public Text TxtMaxChip;
        public void MapData(PokerTableModel tableInfo) {

            TxtTable.text = tableInfo.GameSessionID.ToString();
            TxtPlayerNum.text = tableInfo.CurrentPlayers.Count.ToString();
            // Min and Max choose a player by the player type's own ordering, then read Chips from
            // that player.
            TxtMinChip.text = Utils.NumberGroup(tableInfo.CurrentPlayers.Min().Chips);
            TxtMaxChip.text = Utils.NumberGroup(tableInfo.CurrentPlayers.Max().Chips);
        }
	}
}
