/*
 * Displays one seat's two hole cards. Init(true) shows the separate card-back objects, while
 * Init(false) shows the two card images set to the hidden sprite. FlipCards animates the turn to
 * the real faces, and ShowCardResult highlights the cards in the winning hand. Faces come from
 * TourPokerManager's CardSprites, indexed by each card's OrdinalValue. ShowCard or FlipCards store
 * that value in PokerCard.Value, and ShowCardResult later matches it against the best-hand list.
 */
using Assets.Scripts.Models.PokerTournament;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Managers.PokerTournament
{
    public class TourPokerCardPlayer : MonoBehaviour
    {
        public PokerCard PokerCard0;
        public PokerCard PokerCard1;
        public GameObject CardHide0;
        public GameObject CardHide1;
        

        public void Init(bool isOther)
        {
            gameObject.SetActive(true);
            // The back objects are optional; a seat without them skips this step.
            if (CardHide0) CardHide0.SetActive(isOther);
            if (CardHide1) CardHide1.SetActive(isOther);
            PokerCard0.Image.sprite = TourPokerManager.Instance.CardHideSprite;
            PokerCard1.Image.sprite = TourPokerManager.Instance.CardHideSprite;
            PokerCard0.gameObject.SetActive(!isOther);
            PokerCard1.gameObject.SetActive(!isOther);
            PokerCard0.Border.gameObject.SetActive(false);
            PokerCard1.Border.gameObject.SetActive(false);
        }

        public System.Collections.IEnumerator RemoveCard(int pos)
        {
            if(CardHide0) CardHide0.SetActive(false);
            if(CardHide1) CardHide1.SetActive(false);
            // Starts the same move twice at once and waits only for the second; both take 0.5 s,
            // so they finish together.
            StartCoroutine(TourPokerManager.Instance.IeMoveCardToDealer(pos, 0.5f));
            yield return StartCoroutine(TourPokerManager.Instance.IeMoveCardToDealer(pos, 0.5f));
        }

        public void BlearCard(bool isBlear)
        {
            PokerCard0.Image.color = isBlear ? new Color(0.4f, 0.4f, 0.4f, 1) : Color.white;
            PokerCard1.Image.color = isBlear ? new Color(0.4f, 0.4f, 0.4f, 1) : Color.white;
        }

        public System.Collections.IEnumerator FlipCards(List<Card> cards)
        {
            Init(false);
            BlearCard(false);
            // Both cards start facing away with a tilt of plus or minus 10°. They turn edge-on in
            // 0.3 s, the face sprites are swapped in while edge-on, and they then turn the rest of
            // the way to face front.
            PokerCard0.transform.localEulerAngles = new Vector3(0, -180, 10);
            PokerCard1.transform.localEulerAngles = new Vector3(0, -180, -10);
            PokerCard0.transform.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(0, -90, 10)), 0.3f);
            yield return PokerCard1.transform.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(0, -90, -10)), 0.3f).WaitForCompletion();
            // Storing Value here is what lets ShowCardResult find these cards.
            PokerCard0.Image.sprite = TourPokerManager.Instance.CardSprites[cards[0].OrdinalValue];
            PokerCard0.Value = cards[0].OrdinalValue;
            PokerCard1.Image.sprite = TourPokerManager.Instance.CardSprites[cards[1].OrdinalValue];
            PokerCard1.Value = cards[1].OrdinalValue;
            
            PokerCard0.transform.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(0, 0, 10)), 0.3f).WaitForCompletion();
            yield return PokerCard1.transform.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(0, 0, -10)), 0.3f).WaitForCompletion();

        }
        public void ShowCard(List<Card> cards)
        {
            // Skips lists with fewer than two cards, and lists whose first card has ordinal -1.
            if (cards.Count < 2 || cards[0].OrdinalValue==-1) return;

            Init(false);
            BlearCard(false);
            PokerCard0.Image.sprite = TourPokerManager.Instance.CardSprites[cards[0].OrdinalValue];
            PokerCard1.Image.sprite = TourPokerManager.Instance.CardSprites[cards[1].OrdinalValue];
            PokerCard0.Value = cards[0].OrdinalValue;
            PokerCard1.Value = cards[1].OrdinalValue;
        }

        public void ShowCardResult(List<int> bestCards)
        {
            // Dims both cards to 40% grey, then restores full colour and a border on each card
            // whose Value appears in bestCards. If only the second card is listed, the first stays
            // grey.
            BlearCard(true);
            foreach (var cardValue in bestCards)
            {
                if (PokerCard0.Value == cardValue)
                {
                    PokerCard0.Border.gameObject.SetActive(true);
                    PokerCard0.Image.color = Color.white;
                }
                if (PokerCard1.Value == cardValue)
                {
                    PokerCard1.Border.gameObject.SetActive(true);
                    PokerCard1.Image.color = Color.white;
                }
            }
        }
    }
}
