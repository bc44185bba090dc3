using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Managers.CommonCardGame;
using Assets.Scripts.Models.Account;
using Assets.Scripts.Models.PokerTournament;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.PokerTournament
{
    /// <summary>
    /// A seat at the tournament table, one of TourPokerManager.PlayerManagers (slot 0 is the local
    /// player). What a seat shows is in CardGamePlayerManager; this seat works with
    /// TourPokerManager and TourPokerCardPlayer, opens the profile through
    /// PopupTourPokerManager.ShowProfile, and adds the player's rank at the table, the blinds and
    /// antes, and the card drawn to choose the dealer.
    /// </summary>
    public class TourPokerPlayerManager : CardGamePlayerManager<TourPokerCardPlayer>
    {
        #region Inspector fields

        /// <summary>
        /// The player's rank in the tournament, e.g. "#4".
        /// </summary>
        public Text TxtRank;

        /// <summary>
        /// The medal of the first ranks, from TourPokerManager.RankSprites.
        /// </summary>
        public Image ImgRank;

        /// <summary>
        /// The card the player draws when the dealer is chosen.
        /// </summary>
        public PokerCard CardDealer;

        #endregion

        #region Public

        /// <summary>
        /// Empties the seat and takes away the dealer-choice card. The rank stays; DisableRank
        /// clears it.
        /// </summary>
        public override void Init()
        {
            base.Init();
            HideCardDealer();
        }

        public void ShowAllIn()
        {
            ShowAllinMark();
        }

        /// <summary>
        /// Dims or restores the local player's cards.
        /// </summary>
        public void BlearCard(bool isBlear)
        {
            CardPlayer.BlearCard(isBlear);
        }

        /// <summary>
        /// Takes a blind from the stack; the table shows the blinds in the pot.
        /// </summary>
        public void SubCoin(long chips)
        {
            UpdateCoin(Chip - chips);
        }

        /// <summary>
        /// Takes the ante from the stack and flies it from the seat to the pot.
        /// </summary>
        public IEnumerator TaxAnt(long chips)
        {
            SubCoin(chips);
            yield return StartCoroutine(MoveChip(chips, transform.localPosition, PotPosition));
        }

        /// <summary>
        /// Shows the rank as "#rank", with a medal for the ranks RankSprites has one for; 0 means
        /// the player has no rank and hides it.
        /// </summary>
        public void MapRank(int rank)
        {
            if (rank <= 0)
            {
                DisableRank();
                return;
            }
            TxtRank.text = "#" + rank;
            TxtRank.gameObject.SetActive(true);
            var rankSprites = TourPokerManager.Instance.RankSprites;
            ImgRank.gameObject.SetActive(rank <= rankSprites.Count);
            if (rank <= rankSprites.Count)
                ImgRank.sprite = rankSprites[rank - 1];
        }

        public void DisableRank()
        {
            TxtRank.gameObject.SetActive(false);
            ImgRank.gameObject.SetActive(false);
        }

        /// <summary>
        /// Turns the drawn card face up: it turns edge-on from its back, takes its face and turns
        /// back flat. The card stays until HideCardDealer.
        /// </summary>
        public IEnumerator ShowCardDealer(int cardValue)
        {
            var manager = TourPokerManager.Instance;
            CardDealer.Image.sprite = manager.CardHideSprite;
            CardDealer.Border.gameObject.SetActive(false);
            CardDealer.transform.localEulerAngles = new Vector3(0, -180, 0);
            CardDealer.gameObject.SetActive(true);
            yield return CardDealer.transform.DOLocalRotateQuaternion(Quaternion.Euler(0, -90, 0), 0.3f).WaitForCompletion();
            CardDealer.Image.sprite = manager.CardSprites[cardValue];
            CardDealer.Value = cardValue;
            yield return CardDealer.transform.DOLocalRotateQuaternion(Quaternion.Euler(0, 0, 0), 0.3f).WaitForCompletion();
        }

        public void HideCardDealer()
        {
            CardDealer.gameObject.SetActive(false);
        }

        #endregion

        #region Table specific

        protected override void ShowProfile(ProfileModel profile, AccountModel account)
        {
            PopupTourPokerManager.Instance.ShowProfile(profile, account);
        }

        protected override IEnumerator MoveChip(long chip, Vector3 fromPos, Vector3 toPos)
        {
            return TourPokerManager.Instance.IeMoveChipOne(transform.parent, chip, fromPos, toPos, 1f, ChipMoveTime);
        }

        protected override Vector3 PotPosition
        {
            get { return TourPokerManager.Instance.ChipPot.BasePosition; }
        }

        protected override void InitCards(bool isOther) { CardPlayer.Init(isOther); }
        protected override void ShowCards(List<Card> cards) { CardPlayer.ShowCard(cards); }
        protected override IEnumerator FlipCards(List<Card> cards) { return CardPlayer.FlipCards(cards); }
        protected override IEnumerator RemoveCards(int pos) { return CardPlayer.RemoveCard(pos); }
        protected override void ShowCardsResult(List<int> bestCards) { CardPlayer.ShowCardResult(bestCards); }

        #endregion
    }
}
