/*
 * Runs the poker tournament lobby. While enabled, it requests the current tournaments at once and
 * then every 60 seconds. It sorts them by the dropdown choice and shows them in either a grid or a
 * horizontal list. Each view has its own pool of rows cloned from a template. Every re-render,
 * whether after a reply, a sort change or a view toggle, also asks for the account balance. The
 * class also turns a room id into a background, vertical background or chip sprite for the rows to
 * use.
 */
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Models.Enums;
using Assets.Scripts.Models.PokerTournament;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.TourLobby
{
    public class LobbyTourManager : BSingleton<LobbyTourManager>
    {
        #region Attributes
        public GameObject TourGridRoom;
        public GameObject TourListRoom;
        public GameObject RoomTemp;
        public GameObject GridRoomTemp;
        /// <summary>
        /// Content area of the list view. Its width grows with the number of tournaments.
        /// </summary>
        public RectTransform ListRoonRect;
        public RectTransform GridRoomRect;
        public Button BtnViewGrid;
        public Button BtnViewList;
        public Button BtnHistory;
        public Button BtnBack;

        /// <summary>
        /// Each sprite list needs at least six entries: indexes 0–4 for rooms 1–5 and index 5 for
        /// any other room.
        /// </summary>
        public List<Sprite> LsSprBgElement;
        public List<Sprite> LsSprBgVertical;
        public List<Sprite> LsSprChip;

        public Dropdown DrSort;
        public Text TxtNumTour;
        
        /// <summary>
        /// Last reply. Sorting reorders this list in place, so the order persists until the next
        /// reply.
        /// </summary>
        private List<TournamentSession> _tourInfo;
        /// <summary>
        /// Index into the dropdown options: 0, 1 or 2, in the order InitSortDropDown adds them.
        /// </summary>
        private int _sortType;
        /// <summary>
        /// The list pool starts empty, so the first list render clones RoomTemp for every
        /// tournament.
        /// </summary>
        private readonly List<GameObject> _listRoom = new List<GameObject>();
        private readonly List<GameObject> _listGridRoom = new List<GameObject>();
	    /// <summary>
	    /// True means the grid view is shown.
	    /// </summary>
	    private bool _isShowGrid = true;
        #endregion

        #region Implement MonoBehaviour
        private void Start()
        {
            // Only the grid pool is seeded with its template.
            _listGridRoom.Add(GridRoomTemp);
            // Starts at 0 so the sort matches the dropdown's first option.
            _sortType = 0;
            InitSortDropDown();
            DrSort.onValueChanged.AddListener(OnChangeSortType);
            // Each button is shown only while its view is active, and clicking it switches to the
            // other view.
            BtnViewGrid.onClick.AddListener(() =>
	        {
		        _isShowGrid = false;
                ShowTourInfo();
            });
            BtnViewList.onClick.AddListener(() =>
            {
                _isShowGrid = true;
                ShowTourInfo();
            });
            BtnHistory.onClick.AddListener(ShowHistory);
            BtnBack.onClick.AddListener(Hide);
        }

        private void OnEnable()
        {
            GameManager.Instance.CurGame = EGame.PokerTournament;
            LobbyManager.Instance.ShowHeaderInChooseRoom(true);

            // The repeat is set to the method's name string, so GetTourInfo must keep that exact
            // name. OnDisable cancels it by the same string.
            InvokeRepeating("GetTourInfo", 0.0f, 60.0f);
        }

        private void OnDisable()
        {
            CancelInvoke("GetTourInfo");
        }
        #endregion

        #region Poker Tour
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            LobbyManager.Instance.ShowHeaderInChooseRoom(false);
            GameManager.Instance.CurGame = EGame.None;
        }

        private void ShowHistory()
        {
            LobbyManager.Instance.ShowHistoryTour();
        }

        private void InitSortDropDown()
        {
            DrSort.ClearOptions();
            var options = new List<Dropdown.OptionData>
            {
                new Dropdown.OptionData("Theo thời gian"),
                new Dropdown.OptionData("Theo mức cược"),
                new Dropdown.OptionData("Theo số người")
            };
            DrSort.AddOptions(options);
        }

        private void OnChangeSortType(int sortType)
        {
            // Sorting again uses the last reply; no request is sent.
            _sortType = sortType;
            ShowTourInfo();
        }

        /// <summary>
        /// Returns the first inactive list row, or else a new inactive clone. The row must become
        /// active before the next call, or the same row is returned again.
        /// </summary>
        private GameObject GetRoomObj()
        {
            for (int i = 0; i < _listRoom.Count; i++)
            {
                if (!_listRoom[i].activeSelf)
                    return _listRoom[i];
            }

            GameObject item = Instantiate(RoomTemp);
            // SetParent keeps the world position, so scale and z are reset.
            item.transform.SetParent(RoomTemp.transform.parent);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, 0);
            item.SetActive(false);
            _listRoom.Add(item);
            return item;
        }

        /// <summary>
        /// Same pooling as GetRoomObj, but for grid rows.
        /// </summary>
        private GameObject GetGridRoomObj()
        {
            for (int i = 0; i < _listGridRoom.Count; i++)
            {
                if (!_listGridRoom[i].activeSelf)
                    return _listGridRoom[i];
            }

            GameObject item = Instantiate(GridRoomTemp);
            item.transform.SetParent(GridRoomTemp.transform.parent);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, 0);
            item.SetActive(false);
            _listGridRoom.Add(item);
            return item;
        }

        [Obfuscation(Feature = "renaming", Exclude = true)]
        public void GetTourInfo()
        {
            // Each reply replaces the stored list and rebuilds the view shown at that moment.
            GameManager.Instance.Connector.GetCurrentSessionPoker((int)EGame.PokerTournament, response =>
            {
                _tourInfo = response;
                ShowTourInfo();
            }, 0);
        }

        private void ShowTourInfo()
        {
            // Before the first reply there is nothing to sort or show, so sort and view changes
            // have no visible effect yet.
            if (_tourInfo == null)
                return;

            // Sắp xếp theo lựa chọn người chơi
            if (_sortType == 0)
                _tourInfo.Sort(new TourTimeComparer());
            else if (_sortType == 1)
                _tourInfo.Sort(new TourPrizeComparer());
            else if (_sortType == 2)
                _tourInfo.Sort(new TourPlayerComparer());

            // Only the inactive view's button and the active view's container are shown.
            BtnViewGrid.gameObject.SetActive(_isShowGrid);
            BtnViewList.gameObject.SetActive(!_isShowGrid);
            TourGridRoom.SetActive(_isShowGrid);
            TourListRoom.SetActive(!_isShowGrid);
        
            if (_isShowGrid)
            {
                foreach (var roomObj in _listGridRoom)
                {
                    if (roomObj != null)
                        roomObj.SetActive(false);
                }

                // Grid height grows 150 per tournament. For example, 6 tournaments give 900.
                GridRoomRect.sizeDelta = new Vector2(1241, _tourInfo.Count * 150);

                foreach (var tour in _tourInfo)
                {
                    var roomObj = GetGridRoomObj();
                    var gridRoom = roomObj.GetComponent<PokerTourGridRoom>();
                    gridRoom.MapData(tour);
                }
            }
            else
            {
                foreach (var roomObj in _listRoom)
                {
                    roomObj.SetActive(false);
                }

                // List width grows 285 per tournament while the height stays fixed. For example, 4
                // tournaments give 1140.
                ListRoonRect.sizeDelta = new Vector2(_tourInfo.Count * 285, 598.43f);

                foreach (var tour in _tourInfo)
                {
                    var roomObj = GetRoomObj();
                    var tourRoom = roomObj.GetComponent<PokerTourRoom>();
                    tourRoom.MapData(tour);
                }

            }
            // Runs on every render, including sort changes and view toggles.
            GameManager.Instance.Connector.GetAccountBalance();
        }
        #endregion

        #region Function
        /// <summary>
        /// Rooms 1–5 map to sprites 0–4. Any other id, including 0 or a negative number, gets
        /// sprite 5.
        /// </summary>
        public Sprite ConvertBgByRoom(int roomId)
        {
            switch (roomId)
            {
                case 1: return LsSprBgElement[0];
                case 2: return LsSprBgElement[1];
                case 3: return LsSprBgElement[2];
                case 4: return LsSprBgElement[3];
                case 5: return LsSprBgElement[4];
                default: return LsSprBgElement[5];
            }
        }

        /// <summary>
        /// Same mapping as ConvertBgByRoom, applied to LsSprBgVertical.
        /// </summary>
        public Sprite ConvertBgVerticalByRoom(int roomId)
        {
            switch (roomId)
            {
                case 1: return LsSprBgVertical[0];
                case 2: return LsSprBgVertical[1];
                case 3: return LsSprBgVertical[2];
                case 4: return LsSprBgVertical[3];
                case 5: return LsSprBgVertical[4];
                default: return LsSprBgVertical[5];
            }
        }

        /// <summary>
        /// Same mapping as ConvertBgByRoom, applied to LsSprChip.
        /// </summary>
        public Sprite ConvertChipByRoom(int roomId)
        {
            switch (roomId)
            {
                case 1: return LsSprChip[0];
                case 2: return LsSprChip[1];
                case 3: return LsSprChip[2];
                case 4: return LsSprChip[3];
                case 5: return LsSprChip[4];
                default: return LsSprChip[5];
            }
        }
        #endregion

    }
}
