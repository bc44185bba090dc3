/*
 * Lists the player's past poker tournaments as grid rows in a scroll area. Show requests the
 * history. The reply is stored, then every pooled row is hidden and one row is mapped per
 * tournament. Rows come from a pool that begins with the template and grows by cloning it.
 */
using System.Collections.Generic;
using Assets.Scripts.Models.PokerTournament;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.TourLobby
{
    public class HistoryTourManager : MonoBehaviour
    {
        #region Attributes

        public GameObject GridRoomTemp;
        public RectTransform GridRoomRect;
        public Button BtnClose;

        /// <summary>
        /// Last history reply. It stays null until the first reply, and ShowTourHistory does
        /// nothing until then.
        /// </summary>
        private List<TournamentSession> _tourInfo;
        private readonly List<GameObject> _listGridRoom = new List<GameObject>();
        #endregion
        #region Implements Monobehaviour
        private void Start()
        {
            // The template is added to the pool so it serves as the first row.
            _listGridRoom.Add(GridRoomTemp);
            BtnClose.onClick.AddListener(Hide);
        }
        #endregion
        #region Poker Tour
        public void Show()
        {
            gameObject.SetActive(true);
            GetTourHistory();
        }

        /// <summary>
        /// Only the close button calls this, because it is private.
        /// </summary>
        private void Hide()
        {
            gameObject.SetActive(false);
        }
        
        private void GetTourHistory()
        {
            GameManager.Instance.Connector.GetAccountHistoryPoker(1, 100, response =>
            {
                // Each reply replaces the list instead of adding to it.
                _tourInfo = response;
                ShowTourHistory();
            });
        }

        private void ShowTourHistory()
        {
            if (_tourInfo == null)
                return;

            foreach (var roomObj in _listGridRoom)
            {
                // The null check skips rows that were destroyed.
                if (roomObj != null)
                    roomObj.SetActive(false);
            }

            // Height grows 150 per tournament. For example, 8 tournaments give 1200.
            GridRoomRect.sizeDelta = new Vector2(1241, _tourInfo.Count * 150);

            foreach (var tour in _tourInfo)
            {
                var roomObj = GetGridRoomObj();
                var gridRoom = roomObj.GetComponent<PokerTourGridRoom>();
                gridRoom.MapData(tour);
            }
        }

        /// <summary>
        /// Returns the first inactive row, or else a new inactive clone. The row comes back
        /// inactive, so it must be activated before the next call, or the same row is returned
        /// again.
        /// </summary>
        private GameObject GetGridRoomObj()
        {
            for (int i = 0; i < _listGridRoom.Count; i++)
            {
                if (!_listGridRoom[i].activeSelf)
                    return _listGridRoom[i];
            }

            GameObject item = Instantiate(GridRoomTemp);
            // SetParent keeps the world position, so scale and z are reset.
            item.transform.SetParent(GridRoomTemp.transform.parent);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, 0);
            item.SetActive(false);
            _listGridRoom.Add(item);
            return item;
        }
        #endregion
    }
}
