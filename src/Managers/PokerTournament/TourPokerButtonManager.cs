/*
 * Shows the player's action bar and the auto-action toggles, and turns clicks into hub calls.
 * ShowAction receives the moves the server allows and switches on a button for each one. Most
 * buttons send their move with the entry's Min amount; bet and raise open TourPokerBettingManager
 * instead, so the player picks the amount. ShowAuto switches to the auto panel and mirrors the
 * server's current auto choice on the toggles, and any toggle change reports the selection back
 * through RegisterAuto. ShowAction switches buttons on, and DisableButton switches them all off
 * together.
 */
using System.Collections.Generic;
using Assets.Scripts.Models.PokerTournament;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.Managers.PokerTournament
{
    public class TourPokerButtonManager : MonoBehaviour {
        #region Properties
        public GameObject PanelButton;
        public GameObject PanelAuto;
        public Button BtnAllin;
        public Button BtnBet;
        public Button BtnRaise;
        public Button BtnConfirm;
        public Button BtnCall;
        public Button BtnCheck;
        public Button BtnFold;
        public Button BtnFlipCard;
        public Toggle TgCall;
        public Toggle TgCheck;
        public Toggle TgFold;
        public Text TxtCall;
        public Text TxtCallAuto;
        public TourPokerBettingManager BettingManager;
        #endregion

        #region MonoBehavior

        // Use this for initialization
        private void Start () {
            // The flip button hides itself after asking the hub to flip, so one click sends one
            // request until ShowAction shows the button again.
            BtnFlipCard.onClick.AddListener(() =>
            {
                TourPokerManager.Instance.Hub.FlipCards();
                BtnFlipCard.gameObject.SetActive(false);
            });
            // All three toggles share one handler that re-reads every toggle, so the value passed
            // in is ignored.
            TgCall.onValueChanged.AddListener((a => { OnCheckAuto(); }));
            TgCheck.onValueChanged.AddListener((a => { OnCheckAuto(); }));
            TgFold.onValueChanged.AddListener((a => { OnCheckAuto(); }));
        }

        #endregion

        #region Logic

        public void DisableButton()
        {
            // Hides every action control, the bet slider and the action panel; the auto panel and
            // its toggles are left as they are.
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

        public void ShowAuto(PokerAutoDetail[] autos, PokerAuto currentAuto)
        {
            // The auto and action panels are shown one at a time; ShowAction swaps them back.
            PanelAuto.SetActive(true);
            PanelButton.SetActive(false);
            foreach (var auto in autos)
            {
                switch (auto.Action)
                {
                    case PokerAuto.Call:
                        TgCall.gameObject.SetActive(auto.Valid);
                        // Setting isOn fires onValueChanged when the value changes, so restoring
                        // the server's choice here runs OnCheckAuto and can send RegisterAuto
                        // again. Toggles whose action is absent from autos are left untouched.
                        TgCall.isOn = currentAuto == PokerAuto.Call;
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

        private void OnCheckAuto()
        {
            // Each toggle that is on is sent, in the order Check, Call, Fold. None is sent only
            // when all three are off.
            if (TgCheck.isOn) TourPokerManager.Instance.Hub.RegisterAuto(PokerAuto.Check);
            if (TgCall.isOn) TourPokerManager.Instance.Hub.RegisterAuto(PokerAuto.Call);
            if (TgFold.isOn) TourPokerManager.Instance.Hub.RegisterAuto(PokerAuto.Fold);
            if (!TgCheck.isOn && !TgCall.isOn && !TgFold.isOn) TourPokerManager.Instance.Hub.RegisterAuto(PokerAuto.None);
                
        }
        public void ShowAction(List<PokerActionDetail> actions)
        {
            PanelButton.SetActive(true);
            PanelAuto.SetActive(false);
            foreach (var actionDetail in actions)
            {
                // These are copied into locals declared inside the loop, so each click handler
                // keeps this entry's amounts and action.
                var min = actionDetail.Min;
                var max = actionDetail.Max;
                var curAction = actionDetail.Action;
                switch (actionDetail.Action)
                {
                    case PokerActions.Bet:
                        BtnBet.gameObject.SetActive(true);
                       Utils.ClickListener(BtnBet,()=>
                        {
                            // The slider opens only for a positive minimum. Half the big blind
                            // becomes its _minBet, which makes its rounding step about one big
                            // blind, and the session's game pot feeds its pot presets.
                            if(min>0)
                            {
                                BtnBet.gameObject.SetActive(false);
                                BettingManager.Init(TourPokerManager.Instance.Session.BigBlind / 2
                                        , min, max, TourPokerManager.Instance.Session.GamePot,curAction);
                            }
                        });
                        break;
                    case PokerActions.Raise:
                        BtnRaise.gameObject.SetActive(true);
                        Utils.ClickListener(BtnRaise,()=>
                        {
                            if(min>0)
                            {
                                BtnRaise.gameObject.SetActive(false);
                                BettingManager.Init(TourPokerManager.Instance.Session.BigBlind / 2
                                        , min, max, TourPokerManager.Instance.Session.GamePot,curAction);
                            }
                        });
                        break;
                    case PokerActions.Flip:
                        // A flip turn replaces the whole action bar with the single flip button.
                        PanelButton.SetActive(false);
                        BtnFlipCard.gameObject.SetActive(true);
                        break;
                    case PokerActions.AllIn:
                        BtnAllin.gameObject.SetActive(true);
                        // All-in, check and fold send the entry's Min as the amount. Call is the
                        // only direct action that runs DisableButton before it sends.
                        Utils.ClickListener(BtnAllin, ()=>TourPokerManager.Instance.Hub.Bet(min, PokerActions.AllIn));
                       break;
                    case PokerActions.Check:
                        BtnCheck.gameObject.SetActive(true);
                        Utils.ClickListener(BtnCheck,()=>TourPokerManager.Instance.Hub.Bet(min, PokerActions.Check));
                        break;
                    case PokerActions.Call:
                        BtnCall.gameObject.SetActive(true);
                        TxtCall.gameObject.SetActive(true);
                        // The call label shows Min, the same amount the call button sends.
                        TxtCall.text = Utils.NumberGroup(actionDetail.Min);
                        Utils.ClickListener(BtnCall, () =>{
                            DisableButton();
                            TourPokerManager.Instance.Hub.Bet(min, PokerActions.Call);
                            });
                        break;
                    case PokerActions.Fold:
                        BtnFold.gameObject.SetActive(true);
                        Utils.ClickListener(BtnFold,()=>TourPokerManager.Instance.Hub.Bet(min, PokerActions.Fold));
                        break;
                }
            }
        }

        #endregion
    }
}
