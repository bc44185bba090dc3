using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Managers.CommonCardGame;
using Assets.Scripts.Models.Account;
using Assets.Scripts.Models.PokerTournament;
using UnityEngine;

namespace Assets.Scripts.Managers.Poker
{
    /// <summary>
    /// A seat at the cash table, one of PokerManager.PlayerManagers (slot 0 is the local player).
    /// What a seat shows is in CardGamePlayerManager; this seat works with PokerManager and
    /// PokerCardPlayer, and its avatar opens the profile through PokerManager.ShowProfile.
    /// </summary>
    public class PokerPlayerManager : CardGamePlayerManager<PokerCardPlayer>
    {
        #region Public

        public void ShowAllin()
        {
            ShowAllinMark();
        }

        /// <summary>
        /// Dims the local player's cards after a fold.
        /// </summary>
        public void BlearCard()
        {
            CardPlayer.BlearCard(true);
        }

        #endregion

        #region Table specific

        protected override void ShowProfile(ProfileModel profile, AccountModel account)
        {
            PokerManager.Instance.ShowProfile(profile, account);
        }

        protected override IEnumerator MoveChip(long chip, Vector3 fromPos, Vector3 toPos)
        {
            return PokerManager.Instance.IeMoveChipOne(transform.parent, chip, fromPos, toPos, 1f, ChipMoveTime);
        }

        protected override Vector3 PotPosition
        {
            get { return PokerManager.Instance.ChipPot.BasePosition; }
        }

        protected override void InitCards(bool isOther) { CardPlayer.Init(isOther); }
        protected override void ShowCards(List<Card> cards) { CardPlayer.ShowCard(cards); }
        protected override IEnumerator FlipCards(List<Card> cards) { return CardPlayer.FlipCards(cards); }
        protected override IEnumerator RemoveCards(int pos) { return CardPlayer.RemoveCard(pos); }
        protected override void ShowCardsResult(List<int> bestCards) { CardPlayer.ShowCardResult(bestCards); }

        #endregion
    }
}
