using System;
using System.Collections.Generic;
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Models.Account;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.CommonCardGame
{
    /// <summary>
    /// Profile panel of a player at a poker table, opened from a seat's avatar: the player's
    /// nickname, join date, avatar and VIP level, and the statistics of ProfileModel. It waits
    /// closed until ShowProfile, and BtnClose closes it again. Shared by the cash and the
    /// tournament tables' panels.
    /// </summary>
    public abstract class CardGameProfileManager : MonoBehaviour
    {
        #region Varriable

        public Button BtnClose;

        public Image ImgAvatar;
        public Image ImgVip;

        public Text TxtNickname;
        public Text TxtDateCreate;

        public Text TxtBiggestWin;
        public Text TxtTotalWin;
        public Text TxtChampionTime;
        public Text TxtRankPoint;
        public Text TxtRank;
        public Text TxtPreFlop;
        public Text TxtFlop;
        public Text TxtTurn;
        public Text TxtRiver;
        public Text TxtWinRate;
        public Text TxtRaiseRate;
        public Text TxtTotalGame;

        /// <summary>
        /// The VIP stars; the first Level of them are shown.
        /// </summary>
        public List<GameObject> LsStar;

        private bool _isShown;

        #endregion

        #region Default

        private void Awake()
        {
            BtnClose.onClick.AddListener(Hide);
            // The panel waits closed in the table scene. When ShowProfile is what first activates
            // it, it stays open.
            if (!_isShown)
                gameObject.SetActive(false);
        }

        #endregion

        #region Public

        public void ShowProfile(ProfileModel profile, AccountModel account)
        {
            _isShown = true;
            gameObject.SetActive(true);
            TxtNickname.text = account.Nickname;
            TxtDateCreate.text = "Ngày tham gia: " + account.CreatedTime.ToString("dd/MM/yyyy");
            ImgAvatar.sprite = ResourceManager.Instance.GetAvatar(account.Avatar);
            // VIP levels start at 1, so level 1 uses the first sprite.
            ImgVip.sprite = GameManager.Instance.VipSprite[account.Level - 1];
            for (var i = 0; i < LsStar.Count; i++)
                LsStar[i].SetActive(i < account.Level);

            TxtBiggestWin.text = Utils.NumberGroup(profile.MaxPrize);
            TxtTotalWin.text = Utils.NumberGroup(profile.TotalPrize);
            TxtChampionTime.text = profile.WinnerTour.ToString();
            TxtRankPoint.text = Utils.NumberGroup(profile.ScoreTour);
            TxtRank.text = profile.PositionTour.ToString();
            TxtTotalGame.text = profile.TotalSession.ToString();
            // No sessions shows 0% rather than dividing by zero.
            TxtWinRate.text = profile.TotalSession == 0 ? "0%" : Math.Round((float)profile.WinnerSession / profile.TotalSession * 100, 2) + "%";
            TxtPreFlop.text = profile.PreFlopFold + "%";
            TxtFlop.text = profile.FlopFold + "%";
            TxtTurn.text = profile.TurnFold + "%";
            TxtRiver.text = profile.RiverFold + "%";
            TxtRaiseRate.text = profile.RaiseRate + "%";
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        #endregion
    }
}
