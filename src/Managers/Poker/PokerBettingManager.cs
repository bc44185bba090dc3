/*
 * Drives a betting panel. Init opens it with a minimum, maximum and pot value. The plus/minus,
 * pot-fraction and min buttons only move the slider. The slider's change event then recomputes the
 * bet in OnBetValueChange, rounding it to steps of 2 × minBet and clamping it into [min, max].
 * Confirm passes the amount and the stored action to PokerManager and hides the panel.
 */
using UnityEngine;
using Assets.Scripts.Models.PokerTournament;
using UnityEngine.UI;
using System;

namespace Assets.Scripts.Managers.Poker
{
    public class PokerBettingManager : MonoBehaviour
    {

        public Slider SdBetting; // value = [0..1]

        public Text TxtBetValue1;
        public Text TxtBetValue2;
        public Text TxtQMax; // 1/4 max
        public Text TxtHMax; // 1/2 max
        public Text Txt3QMax; // 3/4 max
        public Text TxtPotValue; 

        public Button BtnConfirm;
        public Button BtnAdd;
        public Button BtnSub;
        public Button BtnHPot;
        public Button BtnPot;
        public Button Btn3QPot;
        public Button BtnMin;

        /// <summary>
        /// Amount shown and sent on confirm. Init sets it to min; after that only OnBetValueChange
        /// writes it.
        /// </summary>
        private long _betValue;

        private long _minValue;

        private long _maxValue;

        private long _potValue;
    
        /// <summary>
        /// Step unit: rounding and the plus/minus buttons work in multiples of 2 × _minBet.
        /// </summary>
        private int _minBet;  

        private PokerActions _action;
        

        // Use this for initialization
        void Start()
        {
            BtnConfirm.onClick.AddListener(SendBetting);
            BtnAdd.onClick.AddListener(AddBetValue);
            BtnSub.onClick.AddListener(SubBetValue);

            BtnHPot.onClick.AddListener(OnSelectHalfPot);
            BtnPot.onClick.AddListener(OnSelectPot);
            Btn3QPot.onClick.AddListener(OnSelect3QPot);
            BtnMin.onClick.AddListener(OnSelectMin);

            // Every change to the slider, from a drag or a button, ends up in OnBetValueChange.
            SdBetting.onValueChanged.AddListener(delegate {
                OnBetValueChange();
            });
        }

        public void Init(int minBet, long min, long max, long pot, PokerActions action)
        {
            this.gameObject.SetActive(true);
            transform.SetAsLastSibling();
            BtnConfirm.gameObject.SetActive(true);
            _minBet = minBet;
            _minValue = min;
            _maxValue = max;
            _potValue = pot;
            _betValue = min;
            // A Unity Slider raises onValueChanged only when its value actually changes. If it was
            // already 0, no event fires, which is why _betValue and both texts are set directly
            // here.
            SdBetting.value = 0;

            _action = action;

            TxtBetValue1.text = Utils.NumberGroup(_betValue);
            TxtBetValue2.text = Utils.NumberGroup(_betValue);

            Utils.Disable(BtnSub);

            // Quarter, half and three-quarter marks of the range, snapped by BetRound2. For
            // example, with min 100, max 1000 and minBet 50: 100 + 900 × 0.25 = 325, then 325 /
            // 100 = 3.25 rounds to 3, giving 300.
            TxtQMax.text = Utils.NumberGroup(BetRound2(_minValue + (_maxValue - _minValue) * 0.25f));
            TxtHMax.text = Utils.NumberGroup(BetRound2(_minValue + (_maxValue - _minValue) * 0.5f));
            Txt3QMax.text = Utils.NumberGroup(BetRound2(_minValue + (_maxValue - _minValue) * 0.75f));

            long roundedPot = BetRound(_potValue);

            TxtPotValue.text = Utils.NumberGroup(BetRound(roundedPot));

            // Each pot-fraction button is enabled only when that share of the rounded pot lies
            // above min and at most max.
            Utils.Enable(BtnHPot, 0.5f * roundedPot <= max && 0.5f * roundedPot > min);
            Utils.Enable(Btn3QPot, 0.75f * roundedPot <= max && 0.75f * roundedPot > min);
            Utils.Enable(BtnPot, roundedPot <= max && roundedPot > min);
        }

        void SubBetValue()
        {
            if (_betValue > _minValue)
            {
                // One press moves the slider by 2 × _minBet as a share of the range. With minBet
                // 50 and a range of 1000, that share is 0.1.
                SdBetting.value -= 2f*_minBet / (_maxValue - _minValue);
            }
        }

        void AddBetValue()
        {
            if (_betValue < _maxValue)
            {
                SdBetting.value += 2f * _minBet / (_maxValue - _minValue);
            }

        }

        void OnSelectHalfPot()
        {
            // Inverse of the slider mapping, using the unrounded pot. The Slider clamps results
            // outside 0..1 to its ends.
            SdBetting.value = (0.5f * _potValue - _minValue) / (_maxValue - _minValue);
        }

        void OnSelectPot()
        {
            SdBetting.value = (float)(_potValue - _minValue) / (_maxValue - _minValue);
        }


        void OnSelect3QPot()
        {
            SdBetting.value = (0.75f * _potValue - _minValue) / (_maxValue - _minValue);
        }

        void OnSelectMin()
        {
            SdBetting.value = 0;
        }

        void SendBetting()
        {
            // Confirm hides both the button and the panel, so Init must run again before the next
            // bet.
            PokerManager.Instance.Bet(_betValue, _action);
            BtnConfirm.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }

        // round to a multiple of 2 * _minBet
        long BetRound(double value)
        {
            double units = Math.Round(value / (2 * _minBet),1);
            if (units - (long)units > 0.1f)
            {
                return ((long)units + 1)* 2 * _minBet;
            }
            else
            {
                return (long)units*2*_minBet;
            }
        }

        /// <summary>
        /// Rounds to the nearest multiple of 2 × _minBet, then clamps the result into [_minValue,
        /// _maxValue].
        /// </summary>
        long BetRound2(double value)
        {
            long rounded = 2 * _minBet * (long)System.Math.Round(value / (2 * _minBet),0);
            if (rounded >= _maxValue)
            {
                return _maxValue;
            }
            else if (rounded <= _minValue)
            {
                return _minValue;
            }else
            {
                return rounded;
            }
        }

        public void OnBetValueChange()
        {
            // The slider ends map exactly to min and max, so those values need not be multiples.
            // Between them the linear amount is rounded: min 100, max 1000 and value 0.5 give 550,
            // which is 5.5 units and rounds up to 600.
            _betValue = (SdBetting.value.Equals(1)) ? _maxValue : ((SdBetting.value.Equals(0)) ? _minValue : BetRound((_minValue + (SdBetting.value * (_maxValue - _minValue)))));
            // BetRound can round past _maxValue near the top of the slider, so the bet is clamped
            // in both directions.
            if (_betValue > _maxValue)
            {
                _betValue = _maxValue;
            }
            if (_betValue < _minValue)
            {
                _betValue = _minValue;
            }
            // Plus and minus stay clickable only while there is room to move in that direction.
            Utils.Enable(BtnAdd, _betValue < _maxValue);
            Utils.Enable(BtnSub, _betValue > _minValue);

            TxtBetValue1.text = Utils.NumberGroup(_betValue);
            TxtBetValue2.text = Utils.NumberGroup(_betValue);
        }


    }
}
