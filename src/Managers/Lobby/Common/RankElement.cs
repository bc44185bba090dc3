/*
 * Fills one cash-game ranking row with nickname, position and score. The score column shows Amount
 * when RankManager's IsChip flag is set and Score otherwise, and that flag is read at the moment
 * of mapping.
 */
using Assets.Scripts.Models.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class RankElement : MonoBehaviour
    {
        public Text TxtNickname;
        public Text TxtPos;
        public Text TxtScore;
        public Image ImgRank;

        public void MapData(CashGameChartData data)
        {
            TxtNickname.text = data.Nickname;
            TxtScore.text = RankManager.Instance.IsChip
                ? Utils.NumberGroup(data.Amount)
                : Utils.NumberGroup(data.Score);
            TxtPos.text = data.Position.ToString();
        }
    }
}
