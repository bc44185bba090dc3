/*
 * Drives the poker action bar. ShowAction lays out one control for each action the player may take
 * and binds each to a PokerManager call. Bet and Raise open PokerBettingManager with their min and
 * max; All-in, Check, Call and Fold call PokerManager.Instance.Bet directly. ShowAuto switches to
 * the auto toggles, and any toggle change goes through OnCheckAuto into
 * PokerManager.Instance.RegisterAuto. DisableButton hides the action controls, and the flip button
 * calls PokerManager.Instance.FlipCards and then hides itself.
 */
using Assets.Scripts.Models.PokerTournament;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Poker
{
    public class PokerButtonManager : MonoBehaviour
    {
        public GameObject    PanelButton;
        public GameObject    PanelAuto;
        public Button        BtnAllin;
        public Button        BtnBet;
        public Button        BtnRaise;
        public Button        BtnConfirm;
        public Button        BtnCall;
        public Button        BtnCheck;
        public Button        BtnFold;
        public Button        BtnFlipCard;
        public Toggle        TgCall;
        public Toggle        TgCheck;
        public Toggle        TgFold;
        public Text          TxtCall;
        public Text          TxtCallAuto;
        public PokerBettingManager BettingManager;

        /// <summary>
        /// All three toggles share OnCheckAuto, which reads every toggle's state, so the changed
        /// value passed in is ignored.
        /// </summary>
        void Start()
        {
            BtnFlipCard.onClick.AddListener(() =>
            {
                PokerManager.Instance.FlipCards();
                BtnFlipCard.gameObject.SetActive(false);
            });
            TgCall.onValueChanged.AddListener((a) =>
            {
                OnCheckAuto();
            });
            TgCheck.onValueChanged.AddListener((a) =>
            {
                OnCheckAuto();
            });
            TgFold.onValueChanged.AddListener((a) =>
            {
                OnCheckAuto();
            });
        }

        /// <summary>
        /// Hides every action button, the betting panel, the flip button, the call amount and
        /// PanelButton. PanelAuto and its toggles are left as they are; only ShowAuto changes them.
        /// </summary>
        public void DisableButton()
        {
            BtnAllin.gameObject.SetActive(false);
            BtnRaise.gameObject.SetActive(false);
            BtnBet.gameObject.SetActive(false);
            BtnConfirm.gameObject.SetActive(false);

            BettingManager.gameObject.SetActive(false);
            BtnFlipCard.gameObject.SetActive(false);

            BtnCall.gameObject.SetActive(false);
            BtnCheck.gameObject.SetActive(false);
            BtnFold.gameObject.SetActive(false);

            TxtCall.gameObject.SetActive(false);

            PanelButton.SetActive(false);
        }

        /// <summary>
        /// Each entry in autos sets one toggle's visibility from Valid, and that toggle is on only
        /// when currentAuto names its action. A toggle whose action is absent from autos keeps its
        /// previous state.
        /// </summary>
        public void ShowAuto(PokerAutoDetail[] autos, PokerAuto currentAuto)
        {
            PanelAuto.SetActive(true);
            PanelButton.SetActive(false);
            foreach (var auto in autos)
            {
                switch (auto.Action)
                {
                    case PokerAuto.Call:
                        TgCall.gameObject.SetActive(auto.Valid);
                        // Assigning isOn raises onValueChanged when the value actually changes, so
                        // restoring the state here can run OnCheckAuto and register the auto
                        // action again.
                        TgCall.isOn    = currentAuto == PokerAuto.Call;
                        TxtCallAuto.text = Utils.NumberGroup(auto.Value);
                        break;

                    case PokerAuto.Check:
                        TgCheck.isOn = currentAuto == PokerAuto.Check;
                        TgCheck.gameObject.SetActive(auto.Valid);
                        break;

                    case PokerAuto.Fold:
                        TgFold.isOn = currentAuto == PokerAuto.Fold;
                        TgFold.gameObject.SetActive(auto.Valid);
                        break;
                }
            }
        }

        /// <summary>
        /// Registers each toggle that is on, in the order Check, Call, Fold. PokerAuto.None is
        /// registered only when all three are off. With two toggles on, RegisterAuto is called
        /// twice, and the later of the two is sent last.
        /// </summary>
        void OnCheckAuto()
        {
            if (TgCheck.isOn)
            {
                PokerManager.Instance.RegisterAuto(PokerAuto.Check);
            }

            if (TgCall.isOn)
            {
                PokerManager.Instance.RegisterAuto(PokerAuto.Call);
            }

            if (TgFold.isOn)
            {
                PokerManager.Instance.RegisterAuto(PokerAuto.Fold);
            }

            if (!TgCheck.isOn && !TgCall.isOn && !TgFold.isOn)
            {
                PokerManager.Instance.RegisterAuto(PokerAuto.None);
            }
        }

        /// <summary>
        /// Shows PanelButton and hides PanelAuto, then turns on a control for each listed action.
        /// Controls for actions that are not listed keep whatever state they had before.
        /// </summary>
        public void ShowAction(System.Collections.Generic.List<PokerActionDetail> actions)
        {
            PanelButton.SetActive(true);
            PanelAuto.SetActive(false);
            foreach (var action in actions)
            {
                // These locals are declared inside the loop body, so each click handler captures
                // its own action's min, max and action rather than values from a later entry.
                var min = action.Min;
                var max = action.Max;
                var curAction = action.Action;
                switch (action.Action)
                {
                    case PokerActions.Bet:
                        BtnBet.gameObject.SetActive(true);
                       
                        Utils.ClickListener(BtnBet, () =>
                        {
                            // With a min of 0 or less the click does nothing. Otherwise the button
                            // hides and the betting panel opens with the session's minimum bet,
                            // this action's min and max, and the current pot.
                            if (min > 0)
                            {
                                BtnBet.gameObject.SetActive(false);
                                BettingManager.Init(PokerManager.Instance.Session.MinBet, min, max, PokerManager.Instance.Session.GamePot, curAction);
                            }
                        });
                        break;

                    case PokerActions.Raise:
                        BtnRaise.gameObject.SetActive(true);
                        Utils.ClickListener(BtnRaise, () =>
                        {
                            if (min > 0)
                            {
                                BtnRaise.gameObject.SetActive(false);
                                BettingManager.Init(PokerManager.Instance.Session.MinBet, min, max, PokerManager.Instance.Session.GamePot, curAction);
                            }
                        });
                        break;

                    case PokerActions.Flip:
                        // Flip hides the whole action bar and shows only the flip button.
                        PanelButton.SetActive(false);
                        BtnFlipCard.gameObject.SetActive(true);
                        break;

                    case PokerActions.AllIn:
                        BtnAllin.gameObject.SetActive(true);
                        Utils.ClickListener(BtnAllin, () =>
                        {
                            // All-in, Check and Fold send min as the amount without opening the
                            // slider.
                            PokerManager.Instance.Bet(min, PokerActions.AllIn);
                        });
                        break;

                    case PokerActions.Check:
                        BtnCheck.gameObject.SetActive(true);
                        Utils.ClickListener(BtnCheck, () =>
                        {
                            PokerManager.Instance.Bet(min, PokerActions.Check);
                        });
                        break;

                    case PokerActions.Call:
                        BtnCall.gameObject.SetActive(true);
                        TxtCall.gameObject.SetActive(true);
                        // The label shows action.Min, the same amount that Bet sends on click.
                        TxtCall.text = Utils.NumberGroup(action.Min);
                        Utils.ClickListener(BtnCall, () =>
                        {
                            // Call hides all action controls before sending, so the button can't
                            // be pressed again; the other direct actions leave the bar as it is.
                            DisableButton();
                            PokerManager.Instance.Bet(min, PokerActions.Call);
                        });
                        break;

                    case PokerActions.Fold:
                        BtnFold.gameObject.SetActive(true);
                        Utils.ClickListener(BtnFold, () =>
                        {
                            PokerManager.Instance.Bet(min, PokerActions.Fold);
                        });
                        break;
                }
            }
        }
    }
}
