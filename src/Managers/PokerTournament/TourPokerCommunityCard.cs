/*
 * Shows the five community cards of a poker table, either at once or with fly-in and flip
 * animations. Awake records each slot's rest position and Init resets the slots.
 * FlipCommunityCards handles each deal update: it animates the first three cards together when
 * they first arrive, and otherwise shows them at once and animates any later slot not yet flipped.
 * Each slot's IsFlip and Value are shared state: the flip routines set them before animating so
 * later updates skip those slots, and ShowRank matches on Value to highlight cards.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Managers.CommonCardGame;
using Assets.Scripts.Models.PokerTournament;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Managers.PokerTournament
{
    public class TourPokerCommunityCard : MonoBehaviour
    {
        public List<PokerCard> ComCards;
        /// <summary>
        /// Rest local positions of the slots, indexed like ComCards; Init and ShowRank move cards
        /// back to them after animations.
        /// </summary>
        private List<Vector3> _listPos;

        private void Awake()
        {
            _listPos = new List<Vector3>();
            // Indexes slots 0 to 4 directly, so ComCards must hold at least five cards before
            // Awake runs.
            _listPos.Add(ComCards[0].transform.localPosition);
            _listPos.Add(ComCards[1].transform.localPosition);
            _listPos.Add(ComCards[2].transform.localPosition);
            _listPos.Add(ComCards[3].transform.localPosition);
            _listPos.Add(ComCards[4].transform.localPosition);
        }

        public void Init()
        {
            for (int i = 0; i < ComCards.Count; i++)
            {
                ComCards[i].gameObject.SetActive(false);
                // Value -1 and IsFlip false mark the slot as undealt, so the next
                // FlipCommunityCards call treats it as new.
                ComCards[i].Value = -1;
                ComCards[i].IsFlip = false;
                ComCards[i].transform.localPosition = _listPos[i];
                ComCards[i].Border.gameObject.SetActive(false);
                ComCards[i].Image.color = Color.white;
            }
        }

        public void ShowComCards(List<Card> cards)
        {
            // Assumes cards.Count is no larger than ComCards.Count; each card's ordinal picks both
            // its sprite and its stored Value.
            for (int i = 0; i < cards.Count; i++)
            {
                ComCards[i].gameObject.SetActive(true);
                ComCards[i].Image.sprite = TourPokerManager.Instance.CardSprites[cards[i].OrdinalValue];
                ComCards[i].Value = cards[i].OrdinalValue;
                ComCards[i].IsFlip = true;
            }
        }

        /// <summary>
        /// Dims every slot, then fully lights, borders and raises by 10 units over 0.2 seconds the
        /// first slot whose Value equals each entry; entries matching no slot are ignored, and the
        /// break keeps one entry from lighting two slots.
        /// </summary>
        public void ShowRank(List<int> comCardsBest)
        {
            for (int i = 0; i < ComCards.Count; i++)
            {
                ComCards[i].Image.color = new Color(0.4f, 0.4f, 0.4f, 1);
                ComCards[i].Border.gameObject.SetActive(false);
                // Restoring the rest position first stops repeated calls from stacking the 10-unit
                // raise.
                ComCards[i].transform.localPosition = _listPos[i];
            }

            foreach (int cardValue in comCardsBest)
            {
                foreach (var item in ComCards.Where(item => item.Value == cardValue))
                {
                    item.Image.color = Color.white;
                    item.transform.DOLocalMoveY(item.transform.localPosition.y + 10, .2f);
                    item.Border.gameObject.SetActive(true);
                    break;
                }
            }
        }

        public void FlipCommunityCards(List<Card> cards)
        {
            // Fewer than three cards means nothing is on the board yet.
            if (cards.Count < 3)
            {
                return;
            }

            // With three cards and slot 0 unflipped, the flop animates; with four cards, slots 0
            // to 2 are shown at once and only slot 3 animates if it is unflipped.
            if (cards.Count == 3 && !ComCards[0].IsFlip)
            {
                StartCoroutine(IeFlipFirst(cards));
            }
            else
            {
                ShowComCards(new List<Card>(cards.GetRange
                    (0, 3)));

                for (int i = 3; i < cards.Count; i++)
                {
                    if (!ComCards[i].IsFlip)
                    {
                        StartCoroutine(IeFlipNext(ComCards[i], cards[i].OrdinalValue));
                    }
                }
            }
        }

        private IEnumerator IeFlipFirst(List<Card> cards)
        {
            for (int i = 0; i < 3; i++)
            {
                // IsFlip is set before the delay so a repeated update during it does not start this
                // sequence twice; the value lets ShowRank find the card.
                ComCards[i].transform.localPosition = _listPos[0];
                ComCards[i].IsFlip = true;
                ComCards[i].Value = cards[i].OrdinalValue;
                ComCards[i].gameObject.SetActive(false);
            }
            yield return new WaitForSeconds(1);

            // One flying card stands for the whole flop.
            yield return StartCoroutine(FlyCard(_listPos[0]));
            SoundManager.Instance.PlaySplitCard();
            ComCards[2].gameObject.SetActive(true);
            ComCards[2].Image.sprite = TourPokerManager.Instance.CardHideSprite;
            // Turning from -180 to -90 degrees leaves the card edge-on, so the sprite swap to the
            // face is not seen before the final turn to 0.
            ComCards[2].transform.localEulerAngles = new Vector3(0, -180, 0);
            yield return ComCards[2].transform.DORotateQuaternion(Quaternion.Euler(new Vector3(0, -90, 0)), 0.3f)
                .WaitForCompletion();
            ComCards[2].Image.sprite = TourPokerManager.Instance.CardSprites[cards[2].OrdinalValue];
            yield return ComCards[2].transform.DORotateQuaternion(Quaternion.Euler(new Vector3(0, 0, 0)), 0.3f)
                .WaitForCompletion();
            yield return new WaitForSeconds(0.2f);

            for (int i = 0; i < 3; i++)
            {
                ComCards[i].gameObject.SetActive(true);
                ComCards[i].Image.sprite = TourPokerManager.Instance.CardSprites[cards[i].OrdinalValue];
                // Each card slides from the shared stack position to its own slot over 0.7
                // seconds.
                ComCards[i].transform.DOLocalMove(_listPos[i], 0.7f);
            }
        }

        private IEnumerator IeFlipNext(PokerCard cardModel, int value)
        {
            SoundManager.Instance.PlaySplitCard();
            cardModel.Value = value;
            cardModel.IsFlip = true;
            cardModel.gameObject.SetActive(false);
            // The card flies to its slot's current position, then does the same edge-on flip as
            // the flop.
            yield return StartCoroutine(FlyCard(cardModel.transform.localPosition));
            cardModel.gameObject.SetActive(true);
            cardModel.Image.sprite = TourPokerManager.Instance.CardHideSprite;
            cardModel.transform.localEulerAngles = new Vector3(0, -180, 0);
            yield return cardModel.transform.DORotateQuaternion(Quaternion.Euler(new Vector3(0, -90, 0)), 0.3f)
                .WaitForCompletion();
            cardModel.Image.sprite = TourPokerManager.Instance.CardSprites[value];
            yield return cardModel.transform.DORotateQuaternion(Quaternion.Euler(new Vector3(0, 0, 0)), 0.3f)
                .WaitForCompletion();
        }

        /// <summary>
        /// Takes a card object from the manager, starts it at scale 0.1 from a fixed point, grows
        /// it over 0.3 seconds while moving it to pos over 0.5 seconds, then hides it and returns
        /// the background to idle.
        /// </summary>
        private IEnumerator FlyCard(Vector3 pos)
        {
            // Runs alongside the flight without being awaited; its two phases are 0.2 seconds
            // apart.
            StartCoroutine(ShowAni());
            GameObject cardObj = TourPokerManager.Instance.GetCardObj();
            cardObj.SetActive(true);
            Transform cardTransform = cardObj.transform;
            cardTransform.SetParent(transform);
            cardTransform.localPosition = new Vector3(17, 161, 0);
            cardTransform.localScale = new Vector3(0.1f, 0.1f, 1);
            cardTransform.DOScale(new Vector3(1, 1, 1), 0.3f);
            yield return cardTransform.DOLocalMove(pos, 0.5f).WaitForCompletion();
            cardObj.SetActive(false);
            CardGameBackgroundManager.Instance.OnIdle();
        }

        private IEnumerator ShowAni()
        {
            CardGameBackgroundManager.Instance.OnSlpitCardPhare1();
            yield return new WaitForSeconds(0.2f);
            CardGameBackgroundManager.Instance.OnSlpitCardPhare2();
        }
    }
}
