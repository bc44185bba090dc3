/*
 * Shows one player's two hole cards. Init puts them face down: other players get the CardHide
 * backs, and the local player gets card images with the hidden sprite. ShowCard or FlipCards then
 * reveals the faces, and ShowCardResult highlights the ones in the best hand. Each PokerCard
 * stores its OrdinalValue in Value. That value indexes PokerManager.Instance.CardSprites and is
 * what ShowCardResult matches against.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Models.PokerTournament;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Managers.Poker
{
    public class PokerCardPlayer : MonoBehaviour
    {
        public PokerCard  PokerCard0;
        public PokerCard  PokerCard1;
        public GameObject CardHide0;
        public GameObject CardHide1;

        public void Init(bool isOther)
        {
            gameObject.SetActive(true);

            if (CardHide0)
            {
                CardHide0.SetActive(isOther);
            }
            if (CardHide1)
            {
                CardHide1.SetActive(isOther);
            }

            PokerCard0.Image.sprite = PokerManager.Instance.CardHideSprite;
            PokerCard1.Image.sprite = PokerManager.Instance.CardHideSprite;
            PokerCard0.gameObject.SetActive(!isOther);
            PokerCard1.gameObject.SetActive(!isOther);

            PokerCard0.Border.gameObject.SetActive(false);
            PokerCard1.Border.gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides both backs before the cards for seat pos are moved to the dealer.
        /// </summary>
        public IEnumerator RemoveCard(int pos)
        {
            if (CardHide0)
            {
                CardHide0.SetActive(false);
            }
            if (CardHide1)
            {
                CardHide1.SetActive(false);
            }


            StartCoroutine(PokerManager.Instance.IeMoveCardToDealer(pos, 0.5f));
            yield return  StartCoroutine(PokerManager.Instance.IeMoveCardToDealer(pos, 0.5f));
        }

        public void BlearCard(bool isBlear)
        {
            // Dimming multiplies the sprite by 40% grey at full alpha; white restores the normal
            // look.
            PokerCard0.Image.color = isBlear ? new Color(0.4f, 0.4f, 0.4f, 1) : Color.white;
            PokerCard1.Image.color = isBlear ? new Color(0.4f, 0.4f, 0.4f, 1) : Color.white;
        }

        public IEnumerator FlipCards(List<Card> cards)
        {
            Init(false);
            BlearCard(false);
            // The cards start back-facing at -180° on Y and are tilted ±10° on Z to fan apart. At
            // -90° they are edge-on, and the sprite is swapped there so the change can't be seen.
            // They then turn to 0°, face-up, over another 0.3 s.
            PokerCard0.transform.localEulerAngles = new Vector3(0, -180, 10);
            PokerCard1.transform.localEulerAngles = new Vector3(0, -180, -10);

            PokerCard0.transform.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(0, -90, 10)), 0.3f);
            yield return PokerCard1.transform.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(0, -90, -10)), 0.3f).WaitForCompletion();

            // Needs at least two cards, and each OrdinalValue must be a valid index into
            // CardSprites.
            PokerCard0.Image.sprite = PokerManager.Instance.CardSprites[cards[0].OrdinalValue];
            PokerCard0.Value        = cards[0].OrdinalValue;
            PokerCard1.Image.sprite = PokerManager.Instance.CardSprites[cards[1].OrdinalValue];
            PokerCard1.Value        = cards[1].OrdinalValue;
            PokerCard0.transform.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(0, 0, 10)), 0.3f).WaitForCompletion();
            yield return PokerCard1.transform.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(0, 0, -10)), 0.3f).WaitForCompletion();
        }

        public void ShowCard(List<Card> cards)
        {
            // Nothing is shown with fewer than two cards, or when the first card's OrdinalValue is
            // -1, which is treated here as no card to show.
            if (cards.Count < 2 || cards[0].OrdinalValue == -1)
            {
                return;
            }

            Init(false);

            BlearCard(false);

            PokerCard0.Image.sprite = PokerManager.Instance.CardSprites[cards[0].OrdinalValue];
            PokerCard1.Image.sprite = PokerManager.Instance.CardSprites[cards[1].OrdinalValue];

            PokerCard0.Value = cards[0].OrdinalValue;
            PokerCard1.Value = cards[1].OrdinalValue;
        }

        public void ShowCardResult(List<int> bestCards)
        {
            // Both cards are dimmed first, then each card whose Value is in bestCards gets its
            // border and full brightness. For example, with bestCards {12, 40}, card 0 holding 40
            // and card 1 holding 7, card 0 is lit and card 1 stays dim.
            BlearCard(true);

            foreach (var c in bestCards)
            {
                if (PokerCard0.Value == c)
                {
                    PokerCard0.Border.gameObject.SetActive(true);
                    PokerCard0.Image.color = Color.white;
                }

                if (PokerCard1.Value == c)
                {
                    PokerCard1.Border.gameObject.SetActive(true);
                    PokerCard1.Image.color = Color.white;
                }
            }
        }
    }
}
