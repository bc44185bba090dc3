/*
 * Shows the poker lobby's room list and keeps each visible room's player count current. On start,
 * every room enabled in the game config gets a row from a pool of copies of one template. While
 * the panel is enabled, the player counts are requested right away and then every 30 seconds. Each
 * reply is matched to a row by comparing the reply's MinBet with the row's RoomType. Showing the
 * panel marks poker as the current game and shows the lobby header; hiding it clears both.
 */
using Assets.Scripts.Models.Common;
using Assets.Scripts.Models.Enums;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.PokerLobby
{
    public class PokerLobbyManager : MonoBehaviour
    {
        #region Attributes
        /// <summary>
        /// Template row; Awake puts it into the pool, so it is reused as the first row instead of
        /// staying a hidden original.
        /// </summary>
        public GameObject PokerRoomTemp;
        public Button BtnBack;
        public Button BtnToggle;
        public Button BtnHistory;
        public RectTransform RectContent;
        /// <summary>
        /// Pool of room rows. Any row that is inactive counts as free for reuse.
        /// </summary>
        private readonly List<GameObject> _listRoom = new List<GameObject>();
        #endregion

        #region Implements Monobehaviour
        private void OnEnable()
        {
            GameManager.Instance.CurGame = EGame.Poker;
            // InvokeRepeating finds the method by its name string, so GetGameCcu must keep that
            // exact name. OnDisable cancels it by the same string.
            InvokeRepeating("GetGameCcu", 0.0f, 30.0f);
            LobbyManager.Instance.ShowHeaderInChooseRoom(true);
            Utils.Disable(BtnToggle);
        }

        private void OnDisable()
        {
            CancelInvoke("GetGameCcu");
        }

        private void Awake()
        {
            _listRoom.Add(PokerRoomTemp);
        }

        private void Start()
        {
            BtnBack.onClick.AddListener(Hide);
            BtnHistory.onClick.AddListener(LobbyManager.Instance.ShowTransactionLog);
            MapListRoom();
        }
        #endregion

        #region Poker Room
        [Obfuscation(Feature = "renaming", Exclude = true)]
        private void GetGameCcu()
        {
            // MappingGameCcu receives the reply.
            GameManager.Instance.Connector.GetGameCcu((int)EGame.Poker, 2, MappingGameCcu);
        }

        private void MappingGameCcu(List<GameCCUModel> gameCcu)
        {
            foreach (var roomObj in _listRoom)
            {
                // Rows left over from the pool stay inactive and take no count.
                if (!roomObj.activeInHierarchy)
                    continue;

                var roomElement = roomObj.GetComponent<PokerRoomElement>();
                var info = gameCcu.Find(c => c.MinBet == (int) roomElement.RoomType);

                // If no reply entry matches, the row keeps whatever count it showed before.
                if (info == null)
                    continue;

                roomElement.MappingCcu(info.Players);
            }
        }
        
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            GameManager.Instance.CurGame = EGame.None;
            LobbyManager.Instance.ShowHeaderInChooseRoom(false);
        }

        /// <summary>
        /// Returns the first inactive row, or else a new inactive clone. The row is handed back
        /// still inactive, so it must become active before the next call, or the same row is
        /// returned again.
        /// </summary>
        private GameObject GetRoomObj()
        {
            for (int i = 0; i < _listRoom.Count; i++)
            {
                if (!_listRoom[i].activeSelf)
                    return _listRoom[i];
            }

            GameObject item = Instantiate(PokerRoomTemp);
            // SetParent keeps the world position by default, so scale and z are reset to match the
            // layout.
            item.transform.SetParent(PokerRoomTemp.transform.parent);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, 0);
            item.SetActive(false);
            _listRoom.Add(item);
            return item;
        }

        private void MapListRoom()
        {
            foreach (var roomObj in _listRoom)
            {
                roomObj.SetActive(false);
            }

            var config = GameManager.GameConfig.PokerRoomConfig;
            // Height counts every config entry, including disabled ones. For example, 5 entries
            // give 5 × 95 = 475.
            RectContent.sizeDelta = new Vector2(720, (config.Count * 95));

            foreach (var keyValue in config)
            {
                if (!keyValue.Value) continue;
                var roomObj = GetRoomObj();
                var roomElement = roomObj.GetComponent<PokerRoomElement>();
                roomElement.MapData(keyValue.Key);
            }

            // Fetches counts right after the rows exist, so the first mapping does not wait for
            // the next 30-second tick.
            GetGameCcu();
        }
        #endregion
    }
}
