/*
 * Animates the five shared board cards. Awake stores each card's slot position, and Init and
 * ShowRank restore it after cards have been stacked or lifted. FlipCommunityCards is the entry
 * point for a new board: it either animates the flop with IeFlipFirst, or shows the first three
 * cards at once and deals each later unflipped card with IeFlipNext. IsFlip on each PokerCard is
 * the shared flag that stops a card from being animated twice. Both deal animations fly a card
 * object from PokerManager to its slot via FlyCard before turning it face-up.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Managers.CommonCardGame;
using Assets.Scripts.Models.PokerTournament;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Managers.Poker
{
    public class PokerCommunityCard : MonoBehaviour
    {
        public List<PokerCard> ComCards;
        /// <summary>
        /// Holds the slot positions by index. ComCards needs exactly five entries, because Awake
        /// reads indices 0–4 and Init indexes this list by every ComCards index.
        /// </summary>
        private List<Vector3>  _listPos;

        private void Awake()
        {
            _listPos = new List<Vector3>()
            {
                ComCards[0].transform.localPosition, ComCards[1].transform.localPosition, ComCards[2].transform.localPosition, ComCards[3].transform.localPosition, ComCards[4].transform.localPosition
            };
        }

        /// <summary>
        /// Value -1 and IsFlip false mark every slot empty, so the next FlipCommunityCards call
        /// animates the board from scratch.
        /// </summary>
        public void Init()
        {
            for (var i = 0; i < ComCards.Count; i++)
            {
                ComCards[i].gameObject.SetActive(false);
                ComCards[i].Value = -1;
                ComCards[i].IsFlip = false;
                ComCards[i].transform.localPosition = _listPos[i];
                ComCards[i].Border.gameObject.SetActive(false);
                ComCards[i].Image.color = Color.white;
            }
        }

        /// <summary>
        /// Shows the cards instantly with no animation; cards must not outnumber ComCards.
        /// </summary>
        public void ShowComCards(List<Card> cards)
        {
            for (var i = 0; i < cards.Count; i++)
            {
                ComCards[i].gameObject.SetActive(true);
                ComCards[i].Image.sprite = PokerManager.Instance.CardSprites[cards[i].OrdinalValue];
                ComCards[i].Value = cards[i].OrdinalValue;
                ComCards[i].IsFlip = true;
            }
        }

        public void ShowRank(List<int> comCardsBest)
        {
            // Dimming every card and restoring its slot first undoes any earlier lift, so the
            // 10-unit lift below is measured from the slot.
            for (var i = 0; i < ComCards.Count; i++)
            {
                ComCards[i].Image.color = new Color(0.4f, 0.4f, 0.4f, 1);
                ComCards[i].Border.gameObject.SetActive(false);
                ComCards[i].transform.localPosition = _listPos[i];
            }

            // For each best value, only the first card holding that Value is lit. For example,
            // comCardsBest {3, 20} lights and raises the two cards holding 3 and 20 and leaves the
            // other three dimmed.
            foreach (var cardValue in comCardsBest)
            {
                foreach (var card in ComCards)
                {
                    if (card.Value == cardValue)
                    {
                        card.Image.color = Color.white;
                        card.transform.DOLocalMoveY(card.transform.localPosition.y + 10, 0.2f);
                        card.Border.gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }

        public void FlipCommunityCards(List<Card> cards)
        {
            // With fewer than three cards nothing is drawn.
            if (cards.Count < 3)
            {
                return;
            }
            // The animated flop runs only when exactly three cards arrive and slot 0 hasn't been
            // flipped. Otherwise the first three are set at once and each later slot not yet
            // flipped is animated. For example, after the flop a list of four animates slot 3, and
            // a later list of five animates only slot 4.
            if (cards.Count == 3 && !ComCards[0].IsFlip)
            {
                StartCoroutine(IeFlipFirst(cards));
            }
            else
            {
                ShowComCards(new List<Card>(cards.GetRange(0, 3)));
                for (var i = 3; i < cards.Count; i++)
                {
                    if (!ComCards[i].IsFlip)
                    {
                        StartCoroutine(IeFlipNext(ComCards[i], cards[i].OrdinalValue));
                    }
                }
            }
        }

        /// <summary>
        /// Flop animation. All three cards are stacked, hidden, on slot 0; after a 1 s delay only the
        /// third card's face flips in, then all three slide out to their own slots over 0.7 s.
        /// </summary>
        private IEnumerator IeFlipFirst(List<Card> cards)
        {
            for (var i = 0; i < 3; i++)
            {
                ComCards[i].transform.localPosition = _listPos[0];
                // IsFlip is set before the delay, so a repeat call during it won't start a second
                // flop; the value lets ShowRank find the card.
                ComCards[i].IsFlip = true;
                ComCards[i].Value = cards[i].OrdinalValue;
                ComCards[i].gameObject.SetActive(false);
            }
            // The stack flies to slot 0 and only card 2 is shown flipping; cards 0 and 1 stay
            // hidden until all three spread out.
            yield return new WaitForSeconds(1f);
            yield return StartCoroutine(FlyCard(_listPos[0]));
            SoundManager.Instance.PlaySplitCard();
            ComCards[2].gameObject.SetActive(true);
            ComCards[2].Image.sprite = PokerManager.Instance.CardHideSprite;
            ComCards[2].transform.localEulerAngles = new Vector3(0, -180, 0);
            yield return ComCards[2].transform.DORotateQuaternion(Quaternion.Euler(new Vector3(0, -90, 0)), 0.3f).WaitForCompletion();
            ComCards[2].Image.sprite = PokerManager.Instance.CardSprites[cards[2].OrdinalValue];
            yield return ComCards[2].transform.DORotateQuaternion(Quaternion.Euler(new Vector3(0, 0, 0)), 0.3f).WaitForCompletion();
            yield return new WaitForSeconds(0.2f);
            for (var i = 0; i < 3; i++)
            {
                ComCards[i].gameObject.SetActive(true);
                ComCards[i].Image.sprite = PokerManager.Instance.CardSprites[cards[i].OrdinalValue];
                ComCards[i].transform.DOLocalMove(_listPos[i], 0.7f);
            }
        }

        private IEnumerator IeFlipNext(PokerCard cardModel, int value)
        {
            SoundManager.Instance.PlaySplitCard();
            // Value and IsFlip are set before the first yield, so a repeated FlipCommunityCards
            // call skips this card while it is still flying.
            cardModel.Value    = value;
            cardModel.IsFlip   = true;
            cardModel.gameObject.SetActive(false);
            yield return StartCoroutine(FlyCard(cardModel.transform.localPosition));
            cardModel.gameObject.SetActive(true);
            cardModel.Image.sprite = PokerManager.Instance.CardHideSprite;
            // The card starts back-facing at -180°, its sprite swaps at -90° when it is edge-on,
            // and then it turns face-up.
            cardModel.transform.localEulerAngles = new Vector3(0, -180, 0);
            yield return cardModel.transform.DORotateQuaternion(Quaternion.Euler(new Vector3(0, -90, 0)), 0.3f).WaitForCompletion();
            cardModel.Image.sprite = PokerManager.Instance.CardSprites[value];
            yield return cardModel.transform.DORotateQuaternion(Quaternion.Euler(new Vector3(0, 0, 0)), 0.3f).WaitForCompletion();
        }

        private IEnumerator FlyCard(Vector3 pos)
        {
            // ShowAni runs alongside the flight and isn't waited on.
            StartCoroutine(ShowAni());
            var cardObj = PokerManager.Instance.GetCardObj();
            cardObj.SetActive(true);
            var cardTransform = cardObj.transform;
            cardTransform.SetParent(transform);
            // The card starts at a fixed local point at 10% scale and grows to full size over 0.3
            // s while travelling to pos over 0.5 s. Only the move is waited on; then the card
            // object is hidden and the background manager goes back to idle.
            cardTransform.localPosition = new Vector3(17, 161);
            cardTransform.localScale    = new Vector3(0.1f, 0.1f, 1f);
            cardTransform.DOScale(new Vector3(1f, 1f, 1f), 0.3f);
            yield return cardTransform.DOLocalMove(pos, 0.5f).WaitForCompletion();
            cardObj.SetActive(false);
            CardGameBackgroundManager.Instance.OnIdle();
        }

        private IEnumerator ShowAni()
        {
            // Calls the background manager's two hooks 0.2 s apart.
            CardGameBackgroundManager.Instance.OnSlpitCardPhare1();
            yield return new WaitForSeconds(0.2f);
            CardGameBackgroundManager.Instance.OnSlpitCardPhare2();
        }
    }
}
