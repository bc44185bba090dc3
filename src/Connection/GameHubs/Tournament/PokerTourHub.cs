/*
 * Connects to the tournament game hub over SignalR, passes server pushes on to the live
 * TourPokerManager, and wraps the player's requests to the server. Init runs before a tournament
 * scene exists: it picks the hub URL by tournament type, opens the link, and on JoinRoom stores
 * the session and loads PokerTourScene. ClientListener later swaps that JoinRoom handler for one
 * that hands the session to the manager, and adds the other table events. _tourId is shared state:
 * Init, PlayerRegister, FakeSession and each JoinRoom set it, and most requests send it. Server
 * error codes become flash messages, and some also set TourHasError and send the player back to
 * the lobby.
 */
using System;
using System.Collections.Generic;
using Common.Models.ConfigGame;
using Assets.Scripts.Connection.Common;
using Assets.Scripts.Models.PokerTournament;
using BestHTTP.SignalR.Messages;
using UnityEngine;
using BestHTTP.SignalR;
using Assets.Scripts.Managers.Poker;
using Assets.Scripts.Managers.PokerTournament;
using Assets.Scripts.Managers.Common;

namespace Assets.Scripts.Connection.GameHubs.Tournament
{
    public class PokerTourHub : BHub
    {
        /// <summary>
        /// Current table state, replaced as a whole on each JoinRoom, by FakeSession, or by
        /// RealSession.
        /// </summary>
        public GameSession Session;
        /// <summary>
        /// Set by error codes -314, -334, -335 and -22005 and reset by Init, so it marks a
        /// tournament that is gone, finished or cancelled since the last Init.
        /// </summary>
        public bool TourHasError = false;
        /// <summary>
        /// Set by ClientListener; its handlers call it only while TourPokerManager.Instance is
        /// live, so events that arrive once the table scene is gone are dropped.
        /// </summary>
        private TourPokerManager _manager;
        /// <summary>
        /// Sent as the argument of PlayNow, JoinViewer, RegisterLeave, Bet, CheckTournament,
        /// GetTournamentInfo, RegisterAuto and FlipCards; SendMessage does not send it.
        /// </summary>
        private long _tourId;
        /// <summary>
        /// The name given to the base class, "GameHub", is the server hub this client binds to.
        /// </summary>
        public PokerTourHub() : base("GameHub")
        {
        }

        #region EVENTS

        /// <summary>
        /// Init sets this to null, so subscribers must attach after calling Init to hear that run
        /// succeed.
        /// </summary>
        public event Action OnInitSuccess;

        /// <summary>
        /// Subscribers run before the loading indicator shown by Init is hidden.
        /// </summary>
        public override void InitDone()
        {
            if (this.OnInitSuccess != null)
            {
                this.OnInitSuccess();
            }
            PopupManager.Instance.HideLoading();
        }

        /// <summary>
        /// A blocking message whose confirm loads LobbyScene appears only when a tournament table
        /// is loaded; elsewhere the closed link just hides the loading indicator.
        /// </summary>
        public override void OnClosed()
        {
            base.OnClosed();
            PopupManager.Instance.HideLoading();
            if (TourPokerManager.Instance)
            {
                PopupManager.Instance.ShowCommandMessage("Không thể kết nối tới server, xin kiểm tra lại mạng của bạn",
                    () => { PopupManager.Instance.LoadScene("LobbyScene"); });
            }
        }

        /// <summary>
        /// Clears the three-second warning and the loading indicator that OnReconnecting put up.
        /// </summary>
        public override void OnReconnected()
        {
            base.OnReconnected();
            if (TourPokerManager.Instance)
            {
                TourPokerManager.Instance.FlashMessage.Hide();
            }
            PopupManager.Instance.HideLoading();
        }

        public override void OnReconnecting()
        {
            base.OnReconnecting();
            if (TourPokerManager.Instance)
            {
                TourPokerManager.Instance.FlashMessage.ShowMessage(
                    "Kết nối mạng có vấn đề, đang thử kết nối lại", 3f, 0f);
            }
            PopupManager.Instance.ShowLoading(20);
        }

        /// <summary>
        /// Server notices become text through Utils.GetErrorMessage from the code, parameters and
        /// content, and show as a three-second flash message.
        /// </summary>
        public override void OnMessageServer(MessageObj messageObj, int timeOut=3)
        {
            PopupManager.Instance.HideLoading();
            PopupManager.Instance.ShowFlashMessage(Utils.GetErrorMessage(
                messageObj.Code, messageObj.Prms, messageObj.Content), 3f);
        }

        #endregion

        #region Hub methods

        /// <summary>
        /// Khởi tạo hub mỗi lần bắt đầu game
        /// </summary>
        /// <param name="type"></param>
        /// <param name="tournamentId"></param>
        public void Init(ETourType type, long tournamentId)
        {
            // Stored before connecting, so requests made before JoinRoom arrives still target this
            // tournament.
            this._tourId = tournamentId;
            this.TourHasError = false;
            // The handlers of an earlier Init (a join whose link failed or was replaced) go with
            // its link, so only the caller of this Init hears it succeed.
            this.OnInitSuccess = null;
            // Off before On keeps only one JoinRoom handler across repeated Init calls; while this
            // one is in place, each JoinRoom reloads PokerTourScene, until ClientListener replaces
            // it.
            this.Off("JoinRoom");
            this.On<GameSession>("JoinRoom", session =>
            {
                Session = session;
                this._tourId = session.TournamentID;
                PopupManager.Instance.LoadScene("PokerTourScene");
            });
            PopupManager.Instance.ShowLoading(20);

            string url;
            // The hub URL is looked up per tournament type in the domain config.
            GameManager.DomainConfig.PokerTourHubUrl.TryGetValue(type, out url);

            // Opens the link with the connector's authentication cookie and passes this hub in as
            // the listener for connection events.
            Init(Name, url, GameManager.Instance.Connector.AuthenCookie, this);
            // Codes that only carry text fill content and end in a three-second flash, for example
            // -51 shows the insufficient-balance text. Codes -314, -335 and -22005 leave content
            // empty, set TourHasError and, when a table is open, show a blocking message that
            // returns to LobbyScene. -334 sets the flag and flashes its text but leaves the scene
            // as it is. Codes not listed show nothing.
            this.On<ErrorMessage>("ErrorMessage", result =>
            {
                string content = string.Empty;
                switch (result.c)
                {
                    case -99:
                        content = "Hệ thống đang bận xin vui lòng quay lại sau";
                        break;
                    case -51:
                        content = "Tài khoản không đủ số dư";
                        break;
                    case -314:
                        TourHasError = true;
                        if (TourPokerManager.Instance)
                        {
                            PopupManager.Instance.ShowCommandMessage(
                                "Giải đấu không tồn tại",
                                () =>
                                {
                                    PopupManager.Instance.LoadScene("LobbyScene");
                                });
                        }
                        break;
                    case -334:
                        content = "Giải đấu đã kết thúc";
                        TourHasError = true;
                        break;
                    case -335:
                        TourHasError = true;
                        if (TourPokerManager.Instance)
                        {
                            PopupManager.Instance.ShowCommandMessage(
                                "Giải đấu đã bị hủy",
                                () =>
                                {
                                    PopupManager.Instance.LoadScene("LobbyScene");
                                });
                        }
                        break;
                    case -339:
                        content = "Bạn đã đăng ký giải đấu";
                        break;
                    case -340:
                        content = "Bạn đã hết số lần đăng ký tham gia giải đấu này";
                        break;
                    case -229:
                        content = "Số lượng người chơi đã đầy";
                        break;
                    case -228:
                        content = "Hết thời gian đăng ký giải đấu";
                        break;
                    case -22004:
                        content = "Bạn không thể tham gia giải đấu";
                        break;
                    case -22005:
                        TourHasError = true;
                        if (TourPokerManager.Instance)
                        {
                            PopupManager.Instance.ShowCommandMessage(
                            "Giải đấu bị hủy vì không đủ người chơi",
                            () =>
                            {
                                PopupManager.Instance.LoadScene("LobbyScene");
                            });
                        }
                        break;
                    case -22001:
                        content = "Hết thời gian thực hiện action";
                        break;
                    case -22003:
                        content = "Tài khoản đã đăng ký tham gia giải đấu";
                        break;
                    case -22007:
                        content = "Phiên chơi của bạn chưa kết thúc. Xin vui lòng quay lại sau ít phút nữa";
                        break;
                    case -22008:
                        content = "Không thể đăng kí tour VIP";
                        break;
                    // -22009 starts the final-table effect when a tournament table is on screen.
                    case -22009:
                        if (TourPokerManager.Instance)
                            StartCoroutine(TourPokerManager.Instance.ShowTableFinal());
                        break;
                }
                // Empty content covers the codes handled by a blocking message or by -22009, and
                // any unknown code, so none of them also gets a flash.
                if (!string.IsNullOrEmpty(content))
                {
                    PopupManager.Instance.ShowFlashMessage(content, 3);
                }
            });
        }

        /// <summary>
        /// Builds a local session whose only player is the current account, waiting with 10000
        /// chips, marked IsFake with the given remaining time, tournament and room, and points
        /// _tourId at that tournament.
        /// </summary>
        public void FakeSession(int remainTime, long tournamentId, int roomId)
        {
            Session = new GameSession()
            {
                Players = new List<PlayerModel> {new PlayerModel()
                {
                    Account = GameManager.AccountInfo,
                    AccountId = GameManager.AccountInfo.AccountID,
                    PlayerStatus = PlayerStatus.Waiting,
                    Chips = 10000
                } },
                IsFake = true,
                RemainTime = remainTime,
                TournamentID = tournamentId,
                RoomID = roomId
            };
            _tourId = tournamentId;
        }

        /// <summary>
        /// Replaces the session with an empty one marked not fake; players, tournament and room
        /// stay at their defaults and _tourId is unchanged.
        /// </summary>
        public void RealSession()
        {
            Session = new GameSession()
            {
                IsFake = false
            };
        }

        /// <summary>
        /// Each handler below forwards its event to the manager only when TourPokerManager.Instance
        /// exists; event names are matched by string, so spellings such as "refund" and
        /// "recieveMessage" must stay as they are.
        /// </summary>
        public void ClientListener(TourPokerManager manager)
        {
            this._manager = manager;
            // Removes the scene-loading JoinRoom handler set by Init, so a later JoinRoom updates
            // the table in place instead of reloading the scene.
            this.Off("JoinRoom");
            this.On<GameSession>("JoinRoom", session =>
            {
                Session = session;
                _tourId = session.TournamentID;
                if (TourPokerManager.Instance)
                {
                    _manager.JoinRoom(Session);
                }
            });

            this.On<PlayerModel, GameSession>("PlayerJoinRoom", (player, session) =>
            {
                if (TourPokerManager.Instance)
                {
                    _manager.PlayerJoinRoom(player, session);
                }
            });

            this.On<long>("PlayerLeave", accountId =>
            {
                if (TourPokerManager.Instance)
                {
                    _manager.PlayerLeave(accountId);
                }
            });

            this.On<PokerPlayerStatus>("UpdateConnectionStatus", playerStatus =>
            {
                if (TourPokerManager.Instance)
                {
                    _manager.UpdateConnectionStatus(playerStatus);
                }
            });

            this.On<long>("PlayerRegisterLeave", accountId =>
            {
                if (TourPokerManager.Instance)
                {
                    _manager.PlayerRegisterLeave(accountId);
                }
            });

            this.On<List<PokerBlindAction>>("PlayerBlind", results =>
            {
                if (TourPokerManager.Instance)
                {
                    _manager.PlayerBlind(results);
                }
            });

            this.On<List<PokerBlindAction>>("TaxAnt", results =>
            {
                if (TourPokerManager.Instance)
                {
                    _manager.TaxAnt(results);
                }
            });

            this.On<int, GameSession>("Division", (interval, session) =>
            {
                if (TourPokerManager.Instance)
                {
                    _manager.Division(interval, session);
                }
            });

            this.On<int, GameSession>("ChangePhrase", (time, session) =>
            {
                if (TourPokerManager.Instance)
                {
                    _manager.ChangePhrase(time, session);
                }
            });

            // StartActions is handled in two forms, one with two arguments and one with three.
            this.On<int, PokerState>("StartActions", (time, state) =>
            {
                if (TourPokerManager.Instance)
                {
                    _manager.StartActions(time, state);
                }
            });

            // The three-argument form passes remainTime, not totalTime, to the manager, so its
            // timer starts from the time that is left.
            this.On<int, PokerState, int>("StartActions", (totalTime, state, remainTime) =>
            {
                if (TourPokerManager.Instance)
                {
                    _manager.StartActions(remainTime, state);
                }
            });

            // The manager gets the account id, the action detail, the pot and the player.
            this.On<long, PokerRoundDetail, int, PlayerModel, long>("FinishActions", (accountId, actionDetail, pot, player, playerChip) =>
            {
                if (TourPokerManager.Instance)
                {
                    _manager.FinishActions(accountId, actionDetail, pot, player);
                }
            });

            this.On<long>("PlayerJoinAnotherTable", (accountId) =>
            {
                if (TourPokerManager.Instance)
                {
                    _manager.PlayerJoinAnotherTable(accountId);
                }
            });

            this.On<long, long, long, long>("refund", (accountId, amount, chips, pot) =>
            {
                if (TourPokerManager.Instance)
                {
                    _manager.Refund(accountId, amount, chips, pot);
                }
            });

            this.On<long, long>("ChangeDealer", (olderDealer, dealer) =>
            {
                if (TourPokerManager.Instance)
                {
                    _manager.ChangeDealer(olderDealer, dealer);
                }
            });

            this.On<PokerJackpot>("WinJackPot", model =>
            {
                if (TourPokerManager.Instance)
                {
                    // WinJackPot is a coroutine, so it is run through StartCoroutine on this hub
                    // instead of being called directly.
                    StartCoroutine(_manager.WinJackPot(model));
                }
            });

            this.On<int>("TourPaused", remainTime =>
            {
                if (TourPokerManager.Instance)
                {
                    _manager.TourPaused(remainTime);
                }
            });

            this.On<List<Ranking>>("TourFinished", rankings =>
            {
                if (TourPokerManager.Instance)
                {
                    _manager.TourFinished(rankings);
                }
            });

            this.On<TournamentInfo>("TourInfo", info =>
            {
                if (TourPokerManager.Instance)
                {
                    _manager.TourInfo(info);
                }
            });

            this.On<long, List<Card>>("playerFlipCards", (accountId, cards) =>
            {
                if (TourPokerManager.Instance)
                {
                    _manager.PlayerFlipCards(accountId, cards);
                }
            });

            this.On<int, string, string>("recieveMessage", (accountId, accountName, message) =>
            {
                if (TourPokerManager.Instance)
                {
                    _manager.RecieveMessage(accountId, accountName, message);
                }
            });

            this.On<int>("Disconnect", errorCode =>
            {
                if (TourPokerManager.Instance)
                {
                    _manager.Disconnect(errorCode);
                }
            });
        }

        #region Client event
        /// <summary>
        /// Tham gia hú ngay
        /// </summary>
        public void PlayNow()
        {
            // The reply to this call is discarded, so its effects reach the client only through
            // the pushed events registered by Init and ClientListener; the other requests with
            // empty callbacks behave the same way.
            this.Call("PlayNow", (hub, originalMessage, result) =>
            {
            }, this._tourId);
        }

        /// <summary>
        /// Tham gia giải đấu với tư cách khách
        /// </summary>
        /// <param name="tableId"></param>
        public void JoinViewer(string tableId)
        {
            this.Call("JoinViewer", (hub, originalMessage, result) =>
            {
            }, this._tourId, tableId);
        }

        /// <summary>
        /// Tham gia đăng ký giải đấu.
        /// </summary>
        /// <param name="tournamentId">giải đấu id cần đăng ký.</param>
        public void PlayerRegister(long tournamentId)
        {
            // Updating _tourId here makes later RegisterLeave, PlayNow and other requests target
            // the tournament just registered for.
            this._tourId = tournamentId;
            this.Call("PlayerRegister", (hub, originalMessage, result) =>
            {
            }, tournamentId);
        }

        /// <summary>
        /// Hủy đăng ký tham dự giải đấu.
        /// </summary>
        public void RegisterLeave()
        {
            this.Call("RegisterLeave", (hub, originalMessage, result) =>
            {
            }, this._tourId);
        }

        public void Bet(long amount, PokerActions action)
        {
            // Argument order is amount, action, then tournament id, unlike the other requests,
            // which put the tournament id first; it must match the server method's parameters.
            this.Call("Bet", (hub, originalMessage, result) =>
            {
            }, amount, action, _tourId);
        }

        public void CheckTournament()
        {
            this.Call("CheckTournament", (hub, originalMessage, result) =>
            {
            }, this._tourId);
        }

        public void GetTournamentInfo(Action<PokerTournamentInfo> callBack)
        {
            this.Call("GetTournamentInfo", (hub, originalMessage, result) =>
            {
                // The return value is encoded back to JSON with DefaultEncoder and parsed by
                // Newtonsoft into PokerTournamentInfo before it goes to callBack.
                callBack(Newtonsoft.Json.JsonConvert.DeserializeObject<PokerTournamentInfo>(DefaultEncoder.Encode(result.ReturnValue)));
            }, this._tourId);
        }

        public void RegisterAuto(PokerAuto action)
        {
            this.Call("RegisterAuto", (hub, originalMessage, result) =>
            {
            }, this._tourId, action);
        }

        public void FlipCards()
        {
            this.Call("FlipCards", (hub, originalMessage, result) =>
            {
            }, _tourId);
        }

        public void SendMessage(string message)
        {
            // Only the text is sent, with no tournament id.
            this.Call("SendMessage", (hub, originalMessage, result) =>
            {
            }, message);
        }
        #endregion
        #endregion
    }
}
