/*
 * Connects the client to the poker game server and relays its traffic to the poker scene. Init
 * shows a loading popup and connects with the URL for the chosen room type; on success InitDone
 * loads the poker scene. ClientListener then binds each server event to a PokerManager method,
 * checking the PokerManager singleton before every relay. The outgoing methods send table actions
 * keyed by minBet and moneyType, while connection-state overrides drive loading popups and
 * warnings.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Connection.Common;
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Managers.Poker;
using Assets.Scripts.Models.PokerTournament;
using Common.Models.ConfigGame;

namespace Assets.Scripts.Connection.GameHubs
{
    public class PokerHub : BHub
    {
        /// <summary>
        /// Set only by ClientListener; handlers read it after checking the PokerManager singleton,
        /// not this field.
        /// </summary>
        private PokerManager _manager;
        
       
        /// <summary>
        /// Registers under the hub name "GameHub", which Init later passes back to the base as
        /// Name.
        /// </summary>
        public PokerHub() : base("GameHub")
        {
            
        }

        /// <summary>
        /// Runs once the connection is up: the loading popup opened by Init is hidden before
        /// switching to the poker scene.
        /// </summary>
        public override void InitDone()
        {
            PopupManager.Instance.HideLoading();
            PopupManager.Instance.LoadScene("PokerScene");
        }

        /// <summary>
        /// The Vietnamese connection-error dialog appears only while a PokerManager exists;
        /// confirming it returns the player to the lobby scene.
        /// </summary>
        public override void OnClosed()
        {
            base.OnClosed();
            PopupManager.Instance.HideLoading();
            if (PokerManager.Instance)
                PopupManager.Instance.ShowCommandMessage("Không thể kết nối tới server, xin kiểm tra lại mạng của bạn", () =>
                {
                    PopupManager.Instance.LoadScene("LobbyScene");
                });
        }
        /// <summary>
        /// Undoes OnReconnecting: hides the flash warning and the loading popup it opened.
        /// </summary>
        public override void OnReconnected()
        {
            base.OnReconnected();
            if (PokerManager.Instance)
                PokerManager.Instance.FlashMessage.Hide();

            PopupManager.Instance.HideLoading();
        }

        /// <summary>
        /// Shows a Vietnamese warning for 3 and a loading popup with 20, both cleared by
        /// OnReconnected.
        /// </summary>
        public override void OnReconnecting()
        {
            base.OnReconnecting();
            if (PokerManager.Instance)
                PokerManager.Instance.FlashMessage.ShowMessage("Kết nối mạng có vấn đề, đang thử kết nối lại", 3, 0);

            PopupManager.Instance.ShowLoading(20);
        }

        /// <summary>
        /// The timeOut argument is ignored; the error text, built from the code, parameters and
        /// content, is always flashed with 3.
        /// </summary>
        public override void OnMessageServer(MessageObj messageObj, int timeOut = 3)
        {
            PopupManager.Instance.HideLoading();
            PopupManager.Instance.ShowFlashMessage(Utils.GetErrorMessage(messageObj.Code, messageObj.Prms, messageObj.Content), 3);
        }

        /// <summary>
        /// The loading popup opened here stays up until InitDone, OnClosed or a server message
        /// hides it.
        /// </summary>
        public void Init(EPokerRoomType type)
        {
            PopupManager.Instance.ShowLoading(20);
            string hubUrl;
            // If the room type has no entry, TryGetValue leaves hubUrl null and that null is
            // passed on to the base Init.
            GameManager.DomainConfig.PokerHubUrl.TryGetValue(type, out hubUrl);
            base.Init(Name, hubUrl, GameManager.Instance.Connector.AuthenCookie, this);
        }

        /// <summary>
        /// Each handler does nothing while PokerManager.Instance is falsy, so events arriving
        /// outside the poker scene are dropped.
        /// </summary>
        public void ClientListener(PokerManager manager)
        {
            _manager = manager;
            On<GameSession, PokerTimer>("JoinRoom", (session, timer) =>
            {
                if(PokerManager.Instance)
                    _manager.JoinRoom(session, timer);
            });
            On<ErrorMessage>("ErrorMessage", error =>
            {
                if(PokerManager.Instance)
                    PokerManager.Instance.ErrorMessage(error);
            });

            On("PlayerJoinGame", () =>
            {
                if(PokerManager.Instance)
                    _manager.PlayerJoinGame();
            });
            On<PlayerModel>("PlayerJoinRoom", (player) =>
            {
                if(PokerManager.Instance)
                    _manager.PlayerJoinRoom(player);
            });
            On<long, ErrorMessage>("PlayerLeave", (accountId, error) =>
            {
                if (PokerManager.Instance)
                    _manager.PlayerLeave(accountId, error);
            });
            // chipBuyIn is received but not forwarded; only the current chip count reaches the
            // manager.
            On<long, long, long>("UpdateChips", (accountId, chip, chipBuyIn) =>
            {
                if(PokerManager.Instance)
                    _manager.UpdateChips(accountId, chip);
            });
            On<PokerPlayerStatus>("UpdateConnectionStatus", (playerStatus) =>
            {
                if(PokerManager.Instance)
                    _manager.UpdateConnectionStatus(playerStatus);
            });
            On<long, PlayerStatus>("PlayerRegisterLeave", (accountId, status) =>
            {
                if(PokerManager.Instance)
                    _manager.PlayerRegisterLeave(accountId, status);
            });
            On<int, GameSession>("ChangePhrase", (time, session) =>
            {
                if(PokerManager.Instance)
                    _manager.ChangePhrase(time, session);
            });
            // totalTime is ignored. The countdown starts from remainTime, so a player who joins
            // mid-turn sees the time actually left rather than the full turn length.
            On<int, PokerState, int>("StartActions", (totalTime, state, remainTime) =>
            {
                if (PokerManager.Instance)
                {
                    _manager.StartActions(remainTime, state);   
                }
            });
            // playerChip is received but not passed to FinishActions.
            On<long, PokerRoundDetail, int, PlayerModel, long>("FinishActions", (accountId, actionDetail, pot, player, playerChip) =>
            {
                if(PokerManager.Instance)
                    _manager.FinishActions(accountId, actionDetail, pot, player);
            });
            // Event names are matched as given, so this one must stay lowercase "refund" to match
            // the server.
            On<long, long, long, long>("refund", (accountId, amount, chips, pot) =>
            {
                if (PokerManager.Instance)
                    _manager.Refund(accountId, amount, chips, pot);
            });
            On<long, long>("ChangeDealer", (olderDealer, dealer) =>
            {
                if (PokerManager.Instance)
                    _manager.ChangeDealer(olderDealer, dealer);
            });
            // WinJackPot returns an enumerator, so it runs as a coroutine started on this hub
            // rather than being called directly.
            On<PokerJackpot>("WinJackPot", (model) =>
            {
                if(PokerManager.Instance)
                    StartCoroutine(_manager.WinJackPot(model));
            });
            On<long, List<Card>>("playerFlipCards", (accountId, cards) =>
            {
                if(PokerManager.Instance)
                    _manager.PlayerFlipCards(accountId, cards);
            });

            On<int>("Disconnect", (errorCode) =>
            {
                if(PokerManager.Instance)
                    _manager.Disconnect(errorCode);
            });
        }

        /// <summary>
        /// The result callback is empty; this client reacts to the call only through the events
        /// bound in ClientListener.
        /// </summary>
        public void PlayNow(int minBet, int moneyType, long chip, bool isAuto)
        {
            Call("PlayNow", (hub, originalMessage, result) =>
            {
                
            }, minBet, moneyType, chip, isAuto);
        }

        /// <summary>
        /// callBack runs whenever the call completes, whatever the result, and a null callBack
        /// would throw at that point.
        /// </summary>
        public void BuyIn(int minBet, int moneyType, long chip, bool isAuto, Action callBack)
        {
            Call("BuyIn", (hub, originalMessage, result) =>
            {
                callBack.Invoke();
            }, minBet, moneyType, chip, isAuto);
        }

        public void JoinRoom(int minBet, int moneyType)
        {
            Call("JoinRoom", (hub, originalMessage, result) =>
            {
                
            }, minBet, moneyType);
        }
        public void LeaveGame(int minBet, int moneyType)
        {
            Call("LeaveGame", (hub, originalMessage, result) =>
            {
                
            }, minBet, moneyType);
        }
        /// <summary>
        /// minBet and moneyType identify the table, so every outgoing call sends them alongside the
        /// action itself.
        /// </summary>
        public void Bet(long amount, PokerActions action, int minBet, int moneyType)
        {
            Call("Bet", (hub, originalMessage, result) =>
            {
                
            }, amount, action, minBet, moneyType);
        }
        public void RegisterAuto(PokerAuto action, int minBet, int moneyType)
        {
            Call("RegisterAuto", (hub, originalMessage, result) =>
            {
                
            }, action, minBet, moneyType);
        }
        
        /// <summary>
        /// Like the other table calls, the server reply is discarded; revealed cards arrive through
        /// the playerFlipCards event.
        /// </summary>
        public void FlipCards(int minBet, int moneyType)
        {
            Call("FlipCards", (hub, originalMessage, result) =>
            {
                
            }, minBet, moneyType);
        }
    }
}
