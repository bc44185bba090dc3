/*
 * Drives the poker buy-in panel. Init opens the panel with a bet range and resets the slider. The
 * slider maps its position onto that range, rounded to whole minimum bets. The agree button sends
 * the chosen amount to the poker hub: lobby mode calls PlayNow, and table mode calls BuyIn and
 * hides the panel from its callback. Cancel runs the caller's action once and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Assets.Scripts.Managers.CommonCardGame
{
    public class BuyChipManager : BSingleton<BuyChipManager>
    {
        public Text TxtMin;
        public Text TxtMax;
        public Text TxtChips;
        public Text TxtTotalCoin;
        public Text TxtPlayerCoin;

        public Button BtnAdd;
        public Button BtnSub;
        public Button BtnAgree;
        public Button BtnCancel;

        public Slider SdBuyChip;

        public Toggle TgAuto;
        public bool IsAuto;

        private int _minValue;
        private int _minBet;
        private long _maxValue;
        private long _betValue;

        private byte _moneyType;

        /// <summary>
        /// The slider step for one Add or Sub press, as a fraction of the slider's travel.
        /// </summary>
        private float _ratio;

        private GameType _gameType;

        private Action _cancelAction;

        private GameObject _container;

        private enum GameType
        {
            PokerLobby = 0,
            Poker = 1
        }

        protected override void Awake()
        {
            base.Awake();
            // The panel is the first child, so showing and hiding toggles that child rather than
            // this object.
            _container = transform.GetChild(0).gameObject;
        }

        private void Start()
        {
            SdBuyChip.onValueChanged.AddListener(delegate (float a) 
            {
                OnSliderValueChange();
            });

            BtnAgree.onClick.AddListener(delegate ()
            {
                switch (_gameType)
                {
                    case GameType.PokerLobby:
                        GameManager.Instance.PokerHub.PlayNow(_minBet, _moneyType, _betValue, TgAuto.isOn);
                        break;
                    case GameType.Poker:
                        GameManager.Instance.PokerHub.BuyIn(_minBet, _moneyType, _betValue, TgAuto.isOn, delegate()
                        {
                            if (_container != null)
                                _container.SetActive(false);
                        });
                        break;
                    default:
                        break;
                }
                // Recorded after the hub call in either mode. A game type outside both cases sends
                // nothing but still records the toggle.
                IsAuto = TgAuto.isOn;
            });

            BtnCancel.onClick.AddListener(delegate ()
            {
                if (_cancelAction != null)
                    _cancelAction();
                // Cleared after use, so a cancel action fires at most once per Init.
                _cancelAction = null;
                Hide();
            });

            BtnAdd.onClick.AddListener(AddChip);
            BtnSub.onClick.AddListener(SubChip);
        }

        private void SubChip()
        {
            if (_betValue > _minValue)
                SdBuyChip.value -= _ratio;
        }

        private void AddChip()
        {
            if (_betValue < _maxValue)
                SdBuyChip.value += _ratio;
        }

        /// <summary>
        /// Values at or beyond the range snap to its ends first, and a rounded value is kept inside
        /// the range, since the ends need not be multiples of the minimum bet.
        /// </summary>
        private long BetRound(double value)
        {
            if (value >= _maxValue)
                return _maxValue;

            if (value <= _minValue)
                return _minValue;

            // Rounding uses Math.Round's default round-half-to-even rule. With a minimum bet of
            // 100, 1130 gives 1100 and 1250 gives 1200, not 1300.
            return Math.Min(_maxValue, Math.Max(_minValue, (long)(Math.Round(value / _minBet, 0) * _minBet)));
        }

        public void Init(int minBet, byte moneyType, int min, long max, long totalCoin, byte gameType, Action cancelAction = null)
        {
            _cancelAction = cancelAction;
            _container.SetActive(true);
            _minBet = minBet;
            _minValue = min;
            _maxValue = max;
            _betValue = min;
            _moneyType = moneyType;
            _gameType = (GameType)gameType;

            // With an empty range or a zero minimum bet, the step falls back to 0.01 of the
            // slider.
            if (max - min == 0 || minBet == 0)
                _ratio = 0.01f;
            else
            {
                // Each press moves two minimum bets. For example, a minimum bet of 100 over a
                // range of 1,000 to 11,000 gives 200 / 10,000 = 0.02.
                _ratio = (float) (2*minBet)/(max - min);
            }

            TxtMin.text = Utils.NumberGroup(_minValue);
            TxtMax.text = Utils.NumberGroup(_maxValue);
            TxtChips.text = Utils.NumberGroup(_minValue);
            TxtPlayerCoin.text = "Số dư hiện tại:";
            TxtTotalCoin.text = Utils.NumberGroup(totalCoin);

            // Setting an unchanged value raises no onValueChanged event, so at 0 the update is
            // called directly. Otherwise, setting 0 triggers the update through the listener.
            if (SdBuyChip.value.Equals(0f))
            {
                OnSliderValueChange();
            }
            else
            {
                SdBuyChip.value = 0f;
            }

            TgAuto.isOn = false;
        }

        public void Hide()
        {
            _container.SetActive(false);
        }

        public void OnSliderValueChange()
        {
            // The range times the slider value is computed in float, which can fall short of the
            // maximum on large ranges. For that reason a full slider is forced to the maximum.
            _betValue = BetRound(_minValue + (_maxValue - _minValue) * SdBuyChip.value);
            if (SdBuyChip.value.Equals(1f))
            {
                _betValue = _maxValue;
            }
            TxtChips.text = Utils.NumberGroup(_betValue);
        }
    }
}
