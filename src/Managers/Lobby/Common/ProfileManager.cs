/*
 * Each time the panel is enabled it fetches the profile for the logged-in account. It fills the
 * labels from that response together with the cached GameManager.AccountInfo (name, join date, VIP
 * level, avatar). An avatar picker grid of toggles is built once from ResourceManager's avatar
 * list. Choosing a toggle records a file name; the change button sends that name to the server
 * and, on success, updates the cached account and notifies GameManager. Disabling the panel closes
 * the picker.
 */
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Models.Account;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class ProfileManager : MonoBehaviour
    {
        #region Varriable

        public Button BtnAvatar;
        public Button BtnVip;
        public Button BtnChangeAvatar;

        public Image Avatar;

        public Text TxtNickname;
        public Text TxtDateCreate;
        public Text TxtIp;
        public Text TxtVip;

        public Text TxtBiggestWin;
        public Text TxtTotalWin;
        public Text TxtChampionTime;
        public Text TxtRankPoint;
        public Text TxtRank;
        public Text TxtFreFlop;
        public Text TxtFlop;
        public Text TxtTurn;
        public Text TxtRiver;
        public Text TxtWinRate;
        public Text TxtRaiseRate;
        public Text TxtTotalgame;

        public GameObject PanelAvatar;
        public List<Toggle> TgAvatars;

        public Toggle TgTemp;

        public List<GameObject> LsStar;

        public RectTransform ContentAvatarRect;

        /// <summary>
        /// Guard so the toggle grid and its listeners are built only once per component lifetime.
        /// </summary>
        private bool _isGenAvatar = false;

        /// <summary>
        /// File name sent by ChangeAvatar; it keeps this default until a toggle is chosen.
        /// </summary>
        private string _avatarId = "1.png";
        #endregion

        #region Default

        private void Start()
        {
            BtnAvatar.onClick.AddListener(() =>
            {
                PanelAvatar.SetActive(true);
                GenTgAvatar();
            });

            BtnChangeAvatar.onClick.AddListener(ChangeAvatar);
        }

        private void OnEnable()
        {
            GetProfile();
        }

        private void OnDisable()
        {
            PanelAvatar.SetActive(false);
        }

        #endregion

        #region Event

        private void ChooseAvatar(bool isOn)
        {
            // Off events are ignored; only a toggle turning on changes the choice.
            if (!isOn) return;
            for (int i = 0; i < TgAvatars.Count; i++)
            {
                if (TgAvatars[i].isOn)
                {
                    // The name comes from the list index, not from the sprite: the toggle at index
                    // 2 gives "2.png".
                    _avatarId = i + ".png";
                }
            }
        }

        private void ChangeAvatar()
        {
            GameManager.Instance.Connector.UpdateAvatar(_avatarId, response =>
             {
                 if (response.Code >= 0)
                 {
                     PanelAvatar.SetActive(false);
                     // Both account fields are set before OnUpdateAccountSuccess so that anything
                     // it triggers sees the new avatar.
                     GameManager.AccountInfo.AvatarID = _avatarId;
                     GameManager.AccountInfo.Avatar = _avatarId;
                     GameManager.Instance.OnUpdateAccountSuccess();
                     Avatar.sprite = ResourceManager.Instance.GetAvatar(_avatarId);
                 }
                 else
                 {
                     PopupManager.Instance.ShowCommandMessage("Update Avatar không thành công");
                 }
             });
        }
        #endregion

        #region Support Method

        private void GetProfile()
        {
            GameManager.Instance.Connector.GetProfile(GameManager.AccountInfo.AccountID, profile => { MapDataProfile(profile); });
        }

        private void MapDataProfile(ProfileModel profile)
        {
            TxtNickname.text = GameManager.AccountInfo.Nickname;
            TxtDateCreate.text = "Ngày tham gia: " + GameManager.AccountInfo.CreatedTime.ToString("dd/MM/yyyy");
            TxtIp.text = "IP:" + EncodeIp(profile.RegistrationIP);
            // The sprite array is indexed by Level - 1, so level 1 uses element 0 and the level
            // must be at least 1.
            BtnVip.GetComponent<Image>().sprite = GameManager.Instance.VipSprite[GameManager.AccountInfo.Level - 1];
            Avatar.sprite = ResourceManager.Instance.GetAvatar(GameManager.AccountInfo.Avatar);                       
            TxtBiggestWin.text = Utils.NumberGroup(profile.MaxPrize);
            TxtTotalWin.text = Utils.NumberGroup(profile.TotalPrize);
            TxtChampionTime.text = profile.WinnerTour.ToString();
            TxtRankPoint.text = Utils.NumberGroup(profile.ScoreTour);
            TxtRank.text = profile.PositionTour.ToString();
            TxtFreFlop.text = profile.PreFlopFold + "%";
            TxtFlop.text = profile.FlopFold + "%";
            TxtTurn.text = profile.TurnFold + "%";
            TxtRiver.text = profile.RiverFold + "%";
            TxtTotalgame.text = profile.TotalSession.ToString();
            // Division by zero is avoided when no games have been played; otherwise, for example,
            // 7 wins out of 30 sessions gives 23.33%.
            TxtWinRate.text = profile.TotalSession == 0 ? "0%" : Math.Round(((float)profile.WinnerSession / profile.TotalSession) * 100, 2) + "%";
            TxtRaiseRate.text = profile.RaiseRate+ "%";

            // level vip
            ShowStarVip(GameManager.AccountInfo.Level);
        }
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void ShowStarVip(int level)
        {
            // All seven stars are hidden first, then the first `level` are shown: level 3 lights
            // stars 0–2. LsStar must hold at least seven entries.
            for (int i = 0; i < 7; i++)
            {
                LsStar[i].SetActive(false);
            }
            for (int i = 0; i < level; i++)
            {
                LsStar[i].SetActive(true);
            }
        }
        /// <summary>
        /// Reuses the first inactive toggle; otherwise it clones TgTemp under the same parent and
        /// group, hidden and off, and appends it so later calls and ChooseAvatar's index loop
        /// include it.
        /// </summary>
        private Toggle GetTgAvatar()
        {
            for (int i = 0; i < TgAvatars.Count; i++)
            {
                if (!TgAvatars[i].gameObject.activeSelf)
                {
                    return TgAvatars[i];
                }
            }

            Toggle tgAvatar = Instantiate(TgTemp);
            tgAvatar.transform.SetParent(TgTemp.transform.parent);
            tgAvatar.transform.localScale = Vector3.one;
            tgAvatar.transform.localPosition = Vector3.zero;
            tgAvatar.group = TgTemp.group;
            tgAvatar.isOn = false;
            tgAvatar.gameObject.SetActive(false);
            TgAvatars.Add(tgAvatar);
            return tgAvatar;
        }

        private void GenTgAvatar()
        {
            if (_isGenAvatar) return;
            var avatars = ResourceManager.Instance.GetListAvatar();
            // Content height grows by 150 per full row of four, using integer division: 10 avatars
            // add 2 × 150 = 300.
            ContentAvatarRect.sizeDelta = new Vector2(ContentAvatarRect.sizeDelta.x, ContentAvatarRect.sizeDelta.y + avatars.Count / 4 * 150);
            for (int i = 0; i < avatars.Count; i++)
            {
                var tg = GetTgAvatar();
                tg.transform.GetChild(0).GetComponent<Image>().sprite = avatars[i];
                tg.gameObject.SetActive(true);
                // The listener is attached before isOn is set, so switching on the toggle that
                // matches the current avatar runs ChooseAvatar and records its name.
                tg.onValueChanged.AddListener(ChooseAvatar);
                // Marks the toggle whose sprite is the one shown as the current avatar.
                tg.isOn = avatars[i] == Avatar.sprite;
            }

            _isGenAvatar = true;
        }

        private string EncodeIp(string ip)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(ip)) return ip;
            var parts = ip.Split('.');
            // An address without two dot-separated parts (IPv6) is hidden whole.
            if (parts.Length < 2) return "***";
            return parts[0] + "." + parts[1] + ".***.***";
        }

        #endregion
    }
}
