/*
 * Runs the bet/raise slider. Init loads the player's legal range, the pot and the action, then
 * shows the panel. The slider, the add and subtract buttons and the pot presets all set a slider
 * position, where 0 means the minimum and 1 the maximum. OnBetValueChange turns that position into
 * a chip amount, and SendBetting sends it to the hub and hides the panel. Amounts between the ends
 * are snapped to multiples of twice _minBet and clamped to [_minValue, _maxValue]. Init must run
 * first, because the handlers divide by the _maxValue - _minValue span it sets.
 */
using System;
using Assets.Scripts.Models.PokerTournament;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.PokerTournament 	
{
    
    public class TourPokerBettingManager : MonoBehaviour
    {
        #region Properties
        public Slider SdBetting;
        public Text TxtBetValue1;
        public Text TxtBetValue2;
        public Text TxtQMax;
        public Text TxtHMax;
        public Text Txt3QMax;
        public Text TxtPotValue;
        public Button BtnConfirm;
        public Button BtnAdd;
        public Button BtnSub;
        public Button BtnHPot;
        public Button BtnPot;
        public Button Btn3QPot;
        public Button BtnMin;
        /// <summary>
        /// Chip amount that SendBetting sends; OnBetValueChange keeps it within [_minValue,
        /// _maxValue].
        /// </summary>
        private long _betValue;
        private long _minValue;
        private long _maxValue;
        private long _potValue;
        /// <summary>
        /// Half of the rounding step. TourPokerButtonManager passes BigBlind / 2, so 2 * _minBet
        /// equals one big blind when BigBlind is even.
        /// </summary>
        private int _minBet;
        private PokerActions _action;
        #endregion

        #region MonoBehavior
        
        private void Start()
        {
            BtnConfirm.onClick.AddListener(SendBetting);
            BtnAdd.onClick.AddListener(AddBetValue);
            BtnSub.onClick.AddListener(SubBetValue);

            BtnHPot.onClick.AddListener(OnSelectHalfPot);
            BtnPot.onClick.AddListener(OnSelectPot);
            Btn3QPot.onClick.AddListener(OnSelect3QPot);
            BtnMin.onClick.AddListener(OnSelectMin);

            SdBetting.onValueChanged.AddListener((a =>
            {
                OnBetValueChange();
            }));
        }

        #endregion

        #region Logic

        /// <summary>
        /// Khởi tạo thanh betting
        /// </summary>
        /// <param name="minBet">Cược nhỏ nhất bàn</param>
        /// <param name="min">Cược nhỏ nhất người chơi</param>
        /// <param name="max">Cược lớn nhất người chơi</param>
        /// <param name="pot">Tiền cược bàn hiện tại</param>
        /// <param name="action">Hành động</param>
        public void Init(int minBet,long min,long max,long pot,PokerActions action)
        {
            gameObject.SetActive(true);
            // Draws the panel above its siblings.
            transform.SetAsLastSibling();
            BtnConfirm.gameObject.SetActive(true);
            this._minBet = minBet;
            _minValue = min;
            _maxValue = max;
            _potValue = pot;
            _betValue = min;
            // Unity fires onValueChanged only when the value actually changes, so a slider already
            // at 0 triggers nothing; the bet value, labels and subtract button are therefore set
            // by hand below.
            SdBetting.value = 0;
            _action = action;
            TxtBetValue1.text = Utils.NumberGroup(_betValue);
            TxtBetValue2.text = Utils.NumberGroup(_betValue);
            Utils.Disable(BtnSub);

            // Quarter, half and three-quarter points of the player's range, snapped by BetRound2.
            // With _minBet 50, min 200 and max 1000 they read 400, 600 and 800.
            TxtQMax.text = Utils.NumberGroup(BetRound2(_minValue + (_maxValue - _minValue) * 0.25f));
            TxtHMax.text = Utils.NumberGroup(BetRound2(_minValue + (_maxValue - _minValue) * 0.5f));
            Txt3QMax.text = Utils.NumberGroup(BetRound2(_minValue + (_maxValue - _minValue) * 0.75f));
            var roundedPot = BetRound(_potValue);
            TxtPotValue.text = Utils.NumberGroup(BetRound(roundedPot));
            // A pot preset is usable only when its share of the rounded pot is above min and at
            // most max. With a pot of 1200 and a range of 200 to 1000, half (600) and
            // three-quarter (900) are enabled but full pot is not.
            Utils.Enable(BtnHPot, 0.5f * roundedPot <= max && 0.5f*roundedPot>min);
            Utils.Enable(Btn3QPot, 0.75f * roundedPot <= max&& 0.75f*roundedPot>min);
            Utils.Enable(BtnPot, roundedPot <= max&& roundedPot>min);
        }

        #region Control Action
        /// <summary>
        /// Trừ tiền
        /// </summary>
        private void SubBetValue()
        {
            // Moves the slider by one rounding step as a share of the range. With _minBet 50 over
            // 200 to 1000, that is 100 / 800 = 0.125.
            if (_betValue > _minValue)
                SdBetting.value -= 2f * _minBet / (_maxValue - _minValue);
        }
        /// <summary>
        /// Thêm tiền
        /// </summary>
        private void AddBetValue()
        {
            if (_betValue < _maxValue)
                SdBetting.value += 2f * _minBet / (_maxValue - _minValue);
        }

        #region select preset pot value 
        /// <summary>
        /// Chọn 1 nửa pot
        /// </summary>
        private void OnSelectHalfPot()
        {
            // Picks the position that the linear mapping turns into half the pot. The slider
            // clamps out-of-range values, so a preset beyond the player's range lands on an end.
            SdBetting.value = (0.5f * _potValue - _minValue) / (_maxValue - _minValue);
            
        }

        /// <summary>
        /// Chọn 1 pot
        /// </summary>
        private void OnSelectPot()
        {
            SdBetting.value = (float)(_potValue - _minValue) / (_maxValue - _minValue);
        }
        
        /// <summary>
        /// Chọn 3/4 pot
        /// </summary>
        private void OnSelect3QPot()
        {
            SdBetting.value = (0.75f * _potValue - _minValue) / (_maxValue - _minValue);
        } 
        /// <summary>
        /// Cược nhỏ nhất
        /// </summary>
        private void OnSelectMin()
        {
            SdBetting.value = 0;
        }
        #endregion

        /// <summary>
        /// Gửi cược
        /// </summary>
        private void SendBetting()
        {
            // Sends the amount with the action given to Init, then hides the panel; the next Init
            // shows it again.
            TourPokerManager.Instance.Hub.Bet(_betValue,_action);
            BtnConfirm.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }

        #endregion
        #region Help
        /// <summary>
        /// Làm tròn cược đến mức tối thiểu
        /// </summary>
        /// <param name="value">Giá trị thực</param>
        /// <returns>Giá trị cược đã làm tròn vs minBet</returns>
        private long BetRound(double value)
        {
            // Counts steps of 2 * _minBet to one decimal, then rounds up whenever more than a
            // tenth of a step remains. With _minBet 50, 420 is 4.2 steps and becomes 500, while
            // 400 stays 400.
            var units = Math.Round(value / (2 * _minBet), 1);
            return units - (long)units > 0.1f ? ((long)units + 1) * 2 * _minBet : (long)units * 2 * _minBet;
        }

        private long BetRound2(double value)
        {
            // Rounds to the nearest step rather than up, then pins any result at or past either
            // end to that end, so the preset labels stay inside the player's range.
            var rounded = 2 * _minBet * Math.Round(value / (2 * _minBet), 0);
            if (rounded >= _maxValue)
                return _maxValue;
            if (rounded <= _minValue)
                return _minValue;

            return (long) rounded;
        }

        /// <summary>
        /// Thay đổi giá trị cược
        /// </summary>
        public void OnBetValueChange()
        {
            // The slider's ends map straight to max and min, so rounding cannot move a bet at
            // either end off it.
            _betValue = SdBetting.value.Equals(1)?_maxValue: SdBetting.value.Equals(0)?_minValue: BetRound((_minValue + SdBetting.value * (_maxValue - _minValue))) ;
            // BetRound only rounds up, so a point near the top can land past _maxValue, and these
            // clamps pull it back. Mid-range, min 200, max 1000 and position 0.3 give 440, which
            // rounds to 500.
            if (_betValue > _maxValue) _betValue = _maxValue;
            if (_betValue < _minValue) _betValue = _minValue;
            // Add and subtract are disabled once the bet reaches the matching end of the range.
            Utils.Enable(BtnAdd, _betValue < _maxValue);
            Utils.Enable(BtnSub, _betValue > _minValue);
            TxtBetValue1.text = Utils.NumberGroup(_betValue);
            TxtBetValue2.text = Utils.NumberGroup(_betValue);
        }

        #endregion
        #endregion
    }
}
