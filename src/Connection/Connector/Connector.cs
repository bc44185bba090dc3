/*
 * Wraps the game server's HTTP endpoints. These cover sign-in and registration, profile and
 * balance reads, email and password changes, transaction logs, poker tournament and chart data,
 * jackpots, the lucky wheel and in-app purchase orders. Each public method builds either a
 * Hashtable form body or a query string appended to a URL read from DomainConfig. It passes that
 * to the inherited GET or POST, and its response handler parses the JSON text with Newtonsoft into
 * a model for the caller's callback. Register, Login, LoginByFb and GuestLogin share one path:
 * POST, then SetCookie on the response, then CheckLoginResult picks success, the nickname prompt
 * or failure; a connection failure sets IsLogin to false. DomainConfig is filled in Start, so
 * requests rely on Start having run; some methods also update GameManager account state or drive
 * PopupManager and LobbyManager screens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Configs;
using Assets.Scripts.Connection.Connet.HttpClient;
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Managers.Lobby;
using Assets.Scripts.Models.Account;
using Assets.Scripts.Models.Common;
using Assets.Scripts.Models.LuckyWheel;
using Assets.Scripts.Models.PokerTournament;
using Common.Models.ConfigGame;
using Newtonsoft.Json;
using Assets.Scripts.Models.Poker;
using UnityEngine;

namespace Assets.Scripts.Connection.Connector
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class Connector : BaseConnector
    {
        /// <summary>
        /// Source of every endpoint URL used below. Each method reads the URL at call time, so
        /// assigning a different config here changes the targets of later requests only.
        /// </summary>
        public DomainConfig DomainConfig;

        private void Start()
        {
            // Takes the configuration reference from GameManager once; a later reassignment of
            // GameManager.DomainConfig is not seen here unless this field is set again.
            DomainConfig = GameManager.DomainConfig;
        }

        /// <summary>
        ///     Register
        /// </summary>
        public void Register(string username, string nickname, string password, string userCaptcha, string verifyCaptcha,
            Action<AccountModel> registerSuccess = null,
            Action<string> registerFail = null)
        {
            // The form body sends the plain password alongside its Utils.MD5 digest. The user's
            // typed captcha answer goes under "captcha" and the separate verify value under
            // "verify".
            var body = new Hashtable
            {
                {"username", username},
                {"nickname", nickname},
                {"password", password},
                {"passwordMD5", Utils.MD5(password)},
                {"verify", verifyCaptcha},
                {"captcha", userCaptcha}
            };
            // SetCookie runs on every response, including failure codes, and before
            // CheckLoginResult. Cookie handling is therefore done by the time registerSuccess,
            // registerFail or the nickname prompt runs.
            POST(DomainConfig.RegisterUrl, body, false,
                response =>
                {
                    SetCookie(response);
                    CheckLoginResult(response.DataAsText, registerSuccess, registerFail);
                },
                () =>
                {
                    // Connection-failure handler: IsLogin is cleared and registerFail, if given,
                    // receives a fixed message. CheckLoginResult is not reached, so the nickname
                    // prompt cannot appear on this path.
                    IsLogin = false;
                    if (registerFail != null) registerFail("Không thể kết nối tới máy chủ.");
                });
        }

        /// <summary>
        ///     Login
        /// </summary>
        public void Login(string username, string password, string userCaptcha, string verifyCaptcha,
            Action<AccountModel> loginSuccess = null,
            Action<string> loginFail = null)
        {
            // Same fields as Register minus the nickname. The password again travels both raw and
            // as its MD5 digest.
            var body = new Hashtable
            {
                {"username", username},
                {"password", password},
                {"passwordMD5", Utils.MD5(password)},
                {"verify", verifyCaptcha},
                {"captcha", userCaptcha}
            };
            POST(DomainConfig.LoginUrl, body, false,
                response =>
                {
                    SetCookie(response);
                    CheckLoginResult(response.DataAsText, loginSuccess, loginFail);
                },
                () =>
                {
                    IsLogin = false;
                    if (loginFail != null) loginFail("Không thể kết nối tới máy chủ.");
                });
        }

        /// <summary>
        ///     Logout
        /// </summary>
        public void Logout()
        {
            // On a reply the body is logged, IsLogin is cleared, GameManager is told and the lobby
            // returns to its main screen. No failure handler is passed, so a failed request leaves
            // IsLogin and the screens as they were.
            GET(DomainConfig.LogoutUrl, true, response =>
            {
                Debug.Log(response.DataAsText);
                IsLogin = false;
                GameManager.Instance.OnLogoutSuccess();
                LobbyManager.Instance.BackToMainLobby();
            }, null);
        }

        /// <summary>
        ///     Get account balance
        /// </summary>
        public void GetAccountBalance()
        {
            // Only gold, coin and level are copied into the existing GameManager.AccountInfo; its
            // other fields are kept. A parse error, or AccountInfo being null, is caught and
            // logged, and then OnUpdateAccountSuccess is not raised.
            GET(DomainConfig.GetAccountBalance, true, response =>
            {
                try
                {
                    var accountBalance = JsonConvert.DeserializeObject<AccountBalance>(response.DataAsText);
                    GameManager.AccountInfo.GoldBalance = accountBalance.GoldBalance;
                    GameManager.AccountInfo.CoinBalance = accountBalance.CoinBalance;
                    GameManager.AccountInfo.Level = accountBalance.Level;
                    GameManager.Instance.OnUpdateAccountSuccess();
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                }
            }, null);
        }

        /// <summary>
        ///     get account info
        /// </summary>
        public void GetAccountInfo(Action<AccountModel> callback)
        {
            // Unlike GetAccountBalance, this replaces GameManager.AccountInfo with the whole
            // parsed model before notifying. The callback runs inside the try, so an exception
            // thrown by the caller's own callback is also caught and only logged.
            GET(DomainConfig.GetAccountInfoUrl, true, response =>
            {
                try
                {
                    var account = JsonConvert.DeserializeObject<AccountModel>(response.DataAsText);
                    GameManager.AccountInfo = account;
                    GameManager.Instance.OnUpdateAccountSuccess();
                    callback(account);
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                }
            }, null);
        }

        /// <summary>
        ///     get profile of account
        /// </summary>
        public void GetProfile(long accountId, Action<ProfileModel> callback)
        {
            // The account id is appended directly to GetProfileUrl with no separator or parameter
            // name. The configured URL must therefore end exactly where the id value belongs.
            GET(DomainConfig.GetProfileUrl + accountId, true, response =>
            {
                try
                {
                    var account = JsonConvert.DeserializeObject<ProfileModel>(response.DataAsText);
                    callback(account);
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                }
            }, null);
        }

        //get captcha code
        public void GetCaptchaAccount(Action<Texture2D, string> callbackSuccess)
        {
            // No try surrounds this handler, so a malformed reply, a short array or bad Base64
            // throws inside the handler and callbackSuccess is not called.
            GET(DomainConfig.AuthenCaptchaUrl, true, response =>
            {
                // The reply is a JSON string array. Element 1 holds the Base64 image and element 0
                // is handed back unchanged as the callback's second argument.
                var data = JsonConvert.DeserializeObject<string[]>(response.DataAsText);
                var imageBase64 = data[1];
                var imageBytes = Convert.FromBase64String(imageBase64);
                // The 103x36 size only seeds the texture; Texture2D.LoadImage resizes it to the
                // decoded image's own dimensions.
                var tex = new Texture2D(103, 36, TextureFormat.ARGB32, false);
                tex.LoadImage(imageBytes);
                callbackSuccess(tex, data[0]);
            }, null);
        }

        /// <summary>
        ///     Check login result
        /// </summary>
        private void CheckLoginResult(string loginResult, Action<AccountModel> loginSuccess = null,
            Action<string> loginFail = null)
        {
            try
            {
                var response = JsonConvert.DeserializeObject<AuthenModel>(loginResult);
                // Success needs both a non-negative Code and a non-null Data. For example, Code 0
                // with Data null skips this branch, is not -10033, and so reaches loginFail with
                // the message for code 0.
                if (response.Code >= 0 && response.Data != null)
                {
                    if (loginSuccess != null) loginSuccess(response.Data);
                }
                else if (response.Code == -10033)
                {
                    // For this code neither callback is invoked and the lobby's nickname prompt
                    // takes over. A caller waiting on loginSuccess or loginFail gets no answer for
                    // this response.
                    LobbyManager.Instance.ShowUpdateNickname();
                }
                else
                {
                    // The error text comes from Utils.GetErrorMessage, built from the code and the
                    // server's Params with no fallback text.
                    if (loginFail != null) loginFail(Utils.GetErrorMessage(response.Code, response.Params, null));
                }
            }
            catch (Exception e)
            {
                // Reached for unparsable text, a null parsed object, or an exception thrown inside
                // loginSuccess itself. In that last case loginFail runs after loginSuccess has
                // already started.
                if (loginFail != null) loginFail(e.Message);
            }
        }

        /// <summary>
        ///     Login by facebook's account
        /// </summary>
        public void LoginByFb(string accessToken, string appId, string nickname, Action<AccountModel> loginSuccess,
            Action<string> loginFail)
        {
            // Posts the access token, the appId argument under the key "fbId" and the nickname
            // under "nickName". The reply then follows the same SetCookie and CheckLoginResult
            // path as Login.
            var body = new Hashtable
            {
                {"accesstoken", accessToken},
                {"fbId", appId},
                {"nickName", nickname}
            };
            POST(DomainConfig.LoginFbUrl, body, false,
                response =>
                {
                    SetCookie(response);
                    CheckLoginResult(response.DataAsText, loginSuccess, loginFail);
                },
                () =>
                {
                    IsLogin = false;
                    if (loginFail != null) loginFail("Không thể kết nối tới máy chủ.");
                });
        }

        /// <summary>
        ///     Login guest
        /// </summary>
        public void GuestLogin(Action<AccountModel> loginSuccess, Action<string> callbackFail = null)
        {
            // The guest is identified only by Unity's device identifier and device name, so
            // repeated guest logins from one device send the same deviceId.
            var body = new Hashtable
            {
                {"deviceId", SystemInfo.deviceUniqueIdentifier},
                {"devicename", SystemInfo.deviceName}
            };
            POST(DomainConfig.LoginGuessUrl, body, false,
                response =>
                {
                    SetCookie(response);
                    CheckLoginResult(response.DataAsText, loginSuccess, callbackFail);
                },
                () =>
                {
                    IsLogin = false;
                    if (callbackFail != null) callbackFail("Không thể kết nối tới máy chủ.");
                });
        }

        public void UpdateNickname(string nickname, Action<AuthenModel> callback)
        {
            var body = new Hashtable
            {
                {"nickname", nickname}
            };
            // The reply is logged, its cookies stored, and the parsed AuthenModel handed back
            // whatever its Code, so the caller must check Code itself. No empty-text check, try or
            // failure handler is present, so an unparsable reply throws inside the handler.
            POST(DomainConfig.UpdateNicknameUrl, body, false, response =>
            {
                Debug.Log(response.DataAsText);
                SetCookie(response);
                callback(JsonConvert.DeserializeObject<AuthenModel>(response.DataAsText));
            }, null);
        }

        public void UpdateAvatar(string avatarId, Action<ResponseModel> callback)
        {
            var body = new Hashtable
            {
                {"avatarId", avatarId}
            };
            // UpdateAvatar, UpdatePassword, VerifyEmail and ChangeEmail share one shape. Each
            // posts its fields with true as the third argument, passes the parsed ResponseModel on
            // whatever its Code, and only logs a connection failure.
            POST(DomainConfig.UpdateAvatarUrl, body, true,
                response => { callback(JsonConvert.DeserializeObject<ResponseModel>(response.DataAsText)); },
                () => { Debug.Log("Error"); });
        }


        public void UpdatePassword(string password, string newPassword, string verify, string userCaptcha,
            Action<ResponseModel> callback)
        {
            // Keys here are capitalised ("Password", "NewPassword") while Login uses lowercase
            // names. Keep them exactly as written, since they go out verbatim as form field names.
            var body = new Hashtable
            {
                {"Password", password},
                {"NewPassword", newPassword},
                {"verify", verify},
                {"captcha", userCaptcha}
            };
            POST(DomainConfig.UpdatePassUrl, body, true,
                response => { callback(JsonConvert.DeserializeObject<ResponseModel>(response.DataAsText)); },
                () => { Debug.Log("Error"); });
        }

        public void VerifyEmail(string otp, Action<ResponseModel> callback)
        {
            var body = new Hashtable
            {
                {"Otp", otp}
            };
            POST(DomainConfig.VerifyEmailUrl, body, true,
                response => { callback(JsonConvert.DeserializeObject<ResponseModel>(response.DataAsText)); },
                () => { Debug.Log("Error"); });
        }

        public void ChangeEmail(string newEmail, string otp, Action<ResponseModel> callback)
        {
            var body = new Hashtable
            {
                {"Otp", otp},
                {"Email", newEmail}
            };
            // The new address is sent together with an OTP the player already has. SendMailOtp and
            // ResendMailOtp are the calls in this class that post to the OTP endpoints.
            POST(DomainConfig.ChangeEmailUrl, body, true,
                response => { callback(JsonConvert.DeserializeObject<ResponseModel>(response.DataAsText)); },
                () => { Debug.Log("Error"); });
        }


        public void ResendMailOtp(Action<ResponseModel> callback)
        {
            // An empty Hashtable is posted because this request carries no fields.
            var body = new Hashtable
            {
            };
            POST(DomainConfig.ResendEmailOtpUrl, body, true,
                response =>
                {
                    // The callback runs only for non-empty reply text, so an empty reply produces
                    // no callback at all.
                    if (!string.IsNullOrEmpty(response.DataAsText))
                        callback(JsonConvert.DeserializeObject<ResponseModel>(response.DataAsText));
                },
                () => { Debug.Log("Cannot connect to server!"); });
        }

        public void CheckAuthenticated(Action<AuthenData> callback)
        {
            GET(DomainConfig.CheckAuthenticatedUrl, true, response =>
                {
                    if (!string.IsNullOrEmpty(response.DataAsText))
                    {
                        // When parsing yields null the callback is skipped, but the raw body is
                        // still logged below. For a non-null model it is logged after the callback
                        // returns.
                        var model = JsonConvert.DeserializeObject<AuthenData>(response.DataAsText);
                        if (model != null)
                        {
                            callback(model);
                        }

                        Debug.Log(response.DataAsText);
                    }
                },
                () => { Debug.Log("Cannot connect to server!"); });
        }

        public void GetTransactionLog(int moneyType, int type, int page, Action<List<TransactionData>> callback)
        {
            // The page size is fixed at 100. For example, moneyType 1, type 2 and page 3 append
            // "?Type=2&Moneytype=1&Page=3&PageSize=100".
            var url = DomainConfig.TransactionLogUrl + "?Type=" + type + "&Moneytype=" + moneyType + "&Page=" + page +
                      "&PageSize=" + 100;
            GET(url, true,
                response =>
                {
                    if (!string.IsNullOrEmpty(response.DataAsText))
                    {
                        var model = JsonConvert.DeserializeObject<TransactionResponse>(response.DataAsText);
                        if (model != null)
                        {
                            // Only the Data list of the parsed wrapper is passed on. It is not
                            // checked, so it reaches the callback as the parser left it.
                            callback(model.Data);
                        }
                    }
                },
                () => { Debug.Log("Cannot connect to server!"); });
        }

        public void GetGameCcu(int gameId, int moneyType, Action<List<GameCCUModel>> callback)
        {
            // For example, gameId 5 and moneyType 1 append "?gameId=5&moneyType=1". The parsed
            // list goes to the callback without a null check.
            var url = DomainConfig.GameCcuUrl + "?gameId=" + gameId + "&moneyType=" + moneyType;
            GET(url, true,
                response =>
                {
                    if (!string.IsNullOrEmpty(response.DataAsText))
                        callback(JsonConvert.DeserializeObject<List<GameCCUModel>>(response.DataAsText));
                },
                () => { Debug.Log("Cannot connect to server!"); });
        }

        public void CollectTimeBonus(Action<TimeBonusModel> callback)
        {
            // Posts an empty body. The callback fires only for non-empty text that parses to a
            // non-null model.
            POST(DomainConfig.CollectTimeBonusUrl, new Hashtable(), true, response =>
            {
                if (!string.IsNullOrEmpty(response.DataAsText))
                {
                    var model = JsonConvert.DeserializeObject<TimeBonusModel>(response.DataAsText);
                    if (model != null)
                    {
                        callback(model);
                    }
                }
            }, () => { Debug.Log("Cannot connect to server!"); });
        }

        public void SendMailResetPass(string email, string username, string captcha, string verify,
            Action<ResponseModel> callback)
        {
            // First of two reset steps. The later ResetPassByEmail resends these same four fields
            // plus the new password and the OTP. Like the login calls, both pass false as the
            // third POST argument.
            var body = new Hashtable
            {
                {"Email", email},
                {"acName", username},
                {"captcha", captcha},
                {"verify", verify}
            };
            POST(DomainConfig.SendMailResetPassUrl, body, false, response =>
            {
                if (!string.IsNullOrEmpty(response.DataAsText))
                {
                    callback(JsonConvert.DeserializeObject<ResponseModel>(response.DataAsText));
                }
            }, () => { Debug.Log("Cannot connect to server!"); });
        }

        public void ResetPassByEmail(string email, string otp, string password, string username, string captcha,
            string verify, Action<ResponseModel> callback)
        {
            var body = new Hashtable
            {
                {"Email", email},
                {"acName", username},
                {"captcha", captcha},
                {"verify", verify},
                {"Password", password},
                {"Otp", otp},
            };
            // The reply is handed on as a ResponseModel without checking Code, and only when the
            // text is non-empty.
            POST(DomainConfig.ResetpassByEmail, body, false, response =>
            {
                if (!string.IsNullOrEmpty(response.DataAsText))
                {
                    callback(JsonConvert.DeserializeObject<ResponseModel>(response.DataAsText));
                }
            }, () => { Debug.Log("Cannot connect to server!"); });
        }

        public void UpdateEmail(string email, Action<ResponseModel> callback)
        {
            var body = new Hashtable
            {
                {"Email", email}
            };
            // Posts just the address; the parsed reply reaches the callback only for non-empty
            // text.
            POST(DomainConfig.UpdateEmailUrl, body, true, response =>
            {
                if (!string.IsNullOrEmpty(response.DataAsText))
                {
                    callback(JsonConvert.DeserializeObject<ResponseModel>(response.DataAsText));
                }
            }, () => { Debug.Log("Cannot connect to server!"); });
        }

        public void SendMailOtp(Action<ResponseModel> callback)
        {
            var body = new Hashtable
            {
            };
            // Empty body, as in ResendMailOtp; the two differ only in the endpoint URL read from
            // DomainConfig.
            POST(DomainConfig.SendMailOtpUrl, body, true, response =>
            {
                if (!string.IsNullOrEmpty(response.DataAsText))
                {
                    callback(JsonConvert.DeserializeObject<ResponseModel>(response.DataAsText));
                }
            }, () => { Debug.Log("Cannot connect to server!"); });
        }

        public void RegisterPokerTour(ETourType type, long tourId, Action callbackOk,
            Action<string> callbackFail = null)
        {
            string url;
            // TryGetValue leaves url null when the tour type has no entry in the map.
            DomainConfig.PokerTourRegisterUrl.TryGetValue(type, out url);
            var body = new Hashtable
            {
                {"TournamentID", tourId}
            };
            // With no URL for this type the request is skipped, and neither callbackOk nor
            // callbackFail is called.
            if (!string.IsNullOrEmpty(url))
            {
                POST(url, body, true, response =>
                    {
                        try
                        {
                            var result = JsonConvert.DeserializeObject<ResponseModel>(response.DataAsText);
                            // A non-negative Code counts as success, and callbackOk then runs with
                            // no data.
                            if (result.Code >= 0)
                            {
                                callbackOk();
                            }
                            else
                            {
                                // The message is built from the code alone, with no params and no
                                // server fallback text.
                                string message = Utils.GetErrorMessage(result.Code, null, null);
                                if (callbackFail != null) callbackFail(message);
                            }
                        }
                        catch
                        {
                            // Catches parse failures, a null result, and exceptions thrown by
                            // callbackOk or callbackFail. In that last case callbackFail can be
                            // called a second time, now with a fixed message.
                            if (callbackFail != null) callbackFail("Đăng ký không hợp lệ");
                        }
                    },
                    () =>
                    {
                        // A connection failure reports a fixed message through callbackFail when
                        // one is given.
                        if (callbackFail != null) callbackFail("Không thể kết nối tới máy chủ.");
                    });
            }
        }

        public void GetAccountHistoryPoker(int page, int pageSize, Action<List<TournamentSession>> callback)
        {
            // Joined with "&page=" rather than "?", so PokerAccountHistoryUrl must already contain
            // a query string. Only the Results list reaches the callback.
            var url = DomainConfig.PokerAccountHistoryUrl + "&page=" + page + "&PageSize=" + pageSize;
            GET(url, true, response =>
            {
                if (!string.IsNullOrEmpty(response.DataAsText))
                {
                    callback(JsonConvert.DeserializeObject<PokerPlayerHistory>(response.DataAsText).Results);
                }
            }, () => { Debug.Log("Cannot connect to server!"); });
        }

        public void GetJackPotHistoryTour(int page, int pageSize, Action<TourJackpotData> callback)
        {
            // For example, page 2 and pageSize 10 append "?Page=2&PageSize=10".
            var url = DomainConfig.TourJackPotHistoryUrl + "?Page=" + page + "&PageSize=" + pageSize;
            GET(url, true, response =>
            {
                if (!string.IsNullOrEmpty(response.DataAsText))
                {
                    callback(JsonConvert.DeserializeObject<TourJackpotData>(response.DataAsText));
                }
            }, () => { Debug.Log("Cannot connect to server!"); });
        }

        public void GetTopPlayerPoker(long tournamentId, Action<PokerTopPlayer> callback, bool ingame = false,
            int page = 1, int pageSize = 6)
        {
            // Concatenating a bool writes "True" or "False". For example, tournamentId 7 with the
            // defaults gives "?TournamentID=7&ingame=False&Page=1&PageSize=6".
            var url = DomainConfig.PokerTopPlayerUrl + "?TournamentID=" + tournamentId + "&ingame=" + ingame +
                      "&Page=" + page + "&PageSize=" + pageSize;
            GET(url, true, response =>
            {
                if (!string.IsNullOrEmpty(response.DataAsText))
                {
                    callback(JsonConvert.DeserializeObject<PokerTopPlayer>(response.DataAsText));
                }
            }, () => { Debug.Log("Cannot connect to server!"); });
        }

        public void GetCurrentSessionPoker(int gameId, Action<List<TournamentSession>> callback, int roomId = 0)
        {
            // roomId defaults to 0 and is still sent. No failure handler is passed, so a failed
            // request produces nothing.
            var url = DomainConfig.PokerCurrentSessionUrl + "?gameId=" + gameId + "&roomId=" + roomId;
            GET(url, true, response =>
            {
                if (!string.IsNullOrEmpty(response.DataAsText))
                {
                    callback(JsonConvert.DeserializeObject<List<TournamentSession>>(response.DataAsText));
                }
            }, null);
        }

        public void GetChartsPoker(int type, DateTime date, int page, int pageSize,
            Action<List<CashGameChartData>> callback)
        {
            // date.Date is concatenated through DateTime.ToString(), which follows the current
            // culture and includes a midnight time part. The chanel value is fixed at 2.
            var url = DomainConfig.PokerChartsUrl + "?type=" + type + "&date=" + date.Date + "&Page=" + page +
                      "&PageSize=" + pageSize + "&chanel=2";
            GET(url, true, response =>
            {
                if (!string.IsNullOrEmpty(response.DataAsText))
                {
                    var result = JsonConvert.DeserializeObject<CashGameChartModel>(response.DataAsText);
                    callback(result.Data);
                }
            }, () => { Debug.Log("Cannot connect to server!"); });
        }

        public void GetChartsEventPoker(int year, int month, int day, Action<List<EventCharts>> callback)
        {
            // The date goes as three separate numbers here, unlike GetChartsPoker, which sends a
            // formatted DateTime.
            var url = DomainConfig.PokerChartsEventUrl + "?year=" + year + "&month=" + month + "&day=" + day;
            GET(url, true, response =>
            {
                if (!string.IsNullOrEmpty(response.DataAsText))
                {
                    callback(JsonConvert.DeserializeObject<List<EventCharts>>(response.DataAsText));
                }
            }, () => { Debug.Log("Cannot connect to server!"); });
        }

        public void GetChartsDetailPoker(long accountId, string tourData, int page, int pageSize,
            Action<List<TournamentChartDetail>> callback)
        {
            // tourData is inserted into the query exactly as given.
            var url = DomainConfig.PokerChartsDetailUrl + "?AccountID=" + accountId + "&TourData=" + tourData +
                      "&Page=" + page + "&PageSize=" + pageSize;
            GET(url, true, response =>
            {
                if (!string.IsNullOrEmpty(response.DataAsText))
                {
                    var data = JsonConvert.DeserializeObject<TournamentChartDetailData>(response.DataAsText);
                    // The null check covers only the wrapper. Its Data list is passed on as
                    // parsed.
                    if (data != null)
                    {
                        callback(data.Data);
                    }
                }
            }, () => { Debug.Log("Cannot connect to server!"); });
        }

        public void GetJackpotPokerTour(Action<long> callback)
        {
            // Passes false as the second GET argument, like GetJackpotPoker, and returns only the
            // JackPot number of the parsed object. No failure handler is given.
            GET(DomainConfig.TourPokerJackpotUrl, false, response =>
            {
                if (!string.IsNullOrEmpty(response.DataAsText))
                {
                    callback(JsonConvert.DeserializeObject<PokerLobbyJackpot>(response.DataAsText).JackPot);
                }
            }, null);
        }

        public void GetHistoryPoker(int betValue, int status, int type, int page, int pageSize,
            Action<List<TournamentSession>> callback)
        {
            // For example, betValue 100, status 1, type 2, page 1 and pageSize 20 append
            // "?BetValue=100&Status=1&Type=2&Page=1&PageSize=20".
            var url = DomainConfig.PokerTourHistoryUrl + "?BetValue=" + betValue + "&Status=" + status + "&Type=" + type +
                      "&Page=" + page + "&PageSize=" + pageSize;
            GET(url, true, response =>
            {
                if (!string.IsNullOrEmpty(response.DataAsText))
                {
                    callback(JsonConvert.DeserializeObject<TournamentHistory>(response.DataAsText).Data);
                }
            }, () => { Debug.Log("Cannot connect to server!"); });
        }

        public void GetTournamentInfo(long tournamentId, Action<TournamentInfoDetail> callback)
        {
            // Tournament info, profile and table lookups each put a single id in the query and
            // pass the parsed model on for non-empty text.
            GET(DomainConfig.PokerTourInfoUrl + "?TournamentID=" + tournamentId, true, response =>
            {
                if (!string.IsNullOrEmpty(response.DataAsText))
                {
                    callback(JsonConvert.DeserializeObject<TournamentInfoDetail>(response.DataAsText));
                }
            }, () => { Debug.Log("Cannot connect to server!"); });
        }

        public void GetTourPokerProfile(long accountId, Action<PokerTournamentProfile> callback)
        {
            GET(DomainConfig.PokerTourProfileUrl + "?accountID=" + accountId, true, response =>
            {
                if (!string.IsNullOrEmpty(response.DataAsText))
                {
                    callback(JsonConvert.DeserializeObject<PokerTournamentProfile>(response.DataAsText));
                }
            }, () => { Debug.Log("Cannot connect to server!"); });
        }

        public void GetPokerTables(long tournamentId, Action<List<PokerTableModel>> callback)
        {
            GET(DomainConfig.PokerTourTableUrl + "?TournamentID=" + tournamentId, true, response =>
            {
                if (!string.IsNullOrEmpty(response.DataAsText))
                {
                    callback(JsonConvert.DeserializeObject<List<PokerTableModel>>(response.DataAsText));
                }
            }, () => { Debug.Log("Cannot connect to server!"); });
        }

        public void GetPokerTableRanks(long tourId, string tableId, Action<List<Ranking>> callback)
        {
            // This is the one chart or table read that wraps parsing in a try. A malformed reply
            // only logs a fixed message, and an exception from the callback is swallowed the same
            // way.
            GET(DomainConfig.PokerTourTableRankUrl + "?TournamentID=" + tourId + "&tableId=" + tableId, false,
                response =>
                {
                    if (!string.IsNullOrEmpty(response.DataAsText))
                    {
                        try
                        {
                            callback(JsonConvert.DeserializeObject<List<Ranking>>(response.DataAsText));
                        }
                        catch
                        {
                            Debug.Log("Get dữ liệu không thành công");
                        }
                    }
                },
                () => { Debug.Log("Cannot connect to server!"); });
        }

        public void GetTourChart(DateTime date, Action<List<DailyTour>> callback)
        {
            // The whole DateTime, including its time of day, is appended directly in its
            // culture-dependent ToString() form.
            GET(DomainConfig.GetCashGameTourUrl + date,
                true, response =>
                {
                    if (!string.IsNullOrEmpty(response.DataAsText))
                    {
                        callback(JsonConvert.DeserializeObject<List<DailyTour>>(response.DataAsText));
                    }
                }, () => { Debug.Log("Cannot connect to server!"); });
        }

        public void GetTopPlayerLivetour(long tourId, long accountId, Action<List<DailyChart>> callback)
        {
            // The tour id is appended directly after GetTourChartUrl, so that URL must end where
            // the id value belongs.
            GET(DomainConfig.GetTourChartUrl + tourId + "&accountID=0",
                true, response =>
                {
                    if (!string.IsNullOrEmpty(response.DataAsText))
                    {
                        callback(JsonConvert.DeserializeObject<List<DailyChart>>(response.DataAsText));
                    }
                }, () => { Debug.Log("Cannot connect to server!"); });
        }

        public void GetJackpotPoker(Action<long> callback)
        {
            // Same parse as GetJackpotPokerTour against a different URL: only JackPot is passed
            // on, and a failed request is silent.
            GET(DomainConfig.PokerJackpotUrl, false,
                response =>
                {
                    if (!string.IsNullOrEmpty(response.DataAsText))
                    {
                        callback(JsonConvert.DeserializeObject<PokerLobbyJackpot>(response.DataAsText).JackPot);
                    }
                }, null);
        }

        public void GetJackPotHistoryPoker(int gameId, int page, int pageSize, Action<PokerJackpotData> callback)
        {
            // For example, gameId 3, page 1 and pageSize 10 append "?GameID=3&Page=1&PageSize=10".
            GET(DomainConfig.PokerJackPotHistoryUrl + "?GameID=" + gameId + "&Page=" + page + "&PageSize=" + pageSize,
                true, response =>
                {
                    if (!string.IsNullOrEmpty(response.DataAsText))
                    {
                        callback(JsonConvert.DeserializeObject<PokerJackpotData>(response.DataAsText));
                    }
                }, () => { Debug.Log("Cannot connect to server!"); });
        }

        public void GetGamePlayerProfile(long accountId, int gameId, string tableId,
            Action<PokerPlayerProfile> callback)
        {
            // tableId is inserted as given, after the account and game ids.
            GET(
                DomainConfig.GamePlayerProfileUrl + "?accountID=" + accountId + "&gameId=" + gameId + "&tableId=" +
                tableId, true, response =>
                {
                    if (!string.IsNullOrEmpty(response.DataAsText))
                    {
                        callback(JsonConvert.DeserializeObject<PokerPlayerProfile>(response.DataAsText));
                    }
                }, () => { Debug.Log("Cannot connect to server!"); });
        }

        public void GetCashGameChart(int gameid, int moneyType, DateTime date, int page, int pageSize,
            Action<List<CashGameChartData>> callback)
        {
            // moneyType is sent under the key "type", and the date uses the same ToString() of
            // date.Date as GetChartsPoker.
            var url = DomainConfig.GetCashGameChartUrl + "?gameid=" + gameid + "&type=" + moneyType + "&date=" +
                      date.Date + "&Page=" + page +
                      "&PageSize=" + pageSize;
            GET(url, false, response =>
            {
                if (!string.IsNullOrEmpty(response.DataAsText))
                {
                    var data = JsonConvert.DeserializeObject<CashGameChartModel>(response.DataAsText);
                    callback(data.Data);
                }
            }, () => { Debug.Log("Cannot connect to server!"); });
        }

        public void GetLuckyWheelDailyTurn(Action callbackOk)
        {
            GET(DomainConfig.GetDailyTurnUrl, true, res =>
            {
                var data = JsonConvert.DeserializeObject<LuckyWheelTurn>(res.DataAsText);
                // callbackOk runs only when Balance is above zero. A zero balance or a failed
                // request leads to no call at all, since no failure handler is passed.
                if (data.Balance > 0)
                {
                    callbackOk();
                }
            }, null);
        }

        public void SpinGemLuckyWheel(Action<LuckyWheelResult> callbackOk, Action callbackFail)
        {
            // Both spin methods post an empty body and hand the caller's callbackFail straight to
            // POST. The parsed result is passed on with no Code or null check.
            POST(DomainConfig.SpinGemLuckyWheelUrl, new Hashtable(), true, res =>
            {
                var data = JsonConvert.DeserializeObject<LuckyWheelResult>(res.DataAsText);
                callbackOk(data);
            }, callbackFail);
        }

        public void SpinDailyLuckyWheel(Action<LuckyWheelResult> callbackOk, Action callbackFail)
        {
            POST(DomainConfig.DailyLuckyWheelUrl, new Hashtable(), true, res =>
            {
                var data = JsonConvert.DeserializeObject<LuckyWheelResult>(res.DataAsText);
                callbackOk(data);
            }, callbackFail);
        }

        public void GetListIapItem(int gameId, int moneyType, Action<List<ProductIapModel>> callbackSuccess,
            Action<string> callbackFail = null)
        {
            // A loading overlay is shown before the request. The success, parse-failure and
            // connection-failure paths below each hide it again.
            PopupManager.Instance.ShowLoading(20);

              // Only moneyType varies in this query; gameId is written as the literal 0.
              var url = DomainConfig.GetListOrderUrl + "?gameId=0&moneyType="+moneyType;


            GET(url, true, data =>
            {
                try
                {
                    // The overlay is hidden before parsing, so a parse error cannot leave it on
                    // screen. The catch hides it again and drops the error without calling
                    // callbackSuccess.
                    PopupManager.Instance.HideLoading();
                    var lstItemIap = JsonConvert.DeserializeObject<List<ProductIapModel>>(data.DataAsText);
                    callbackSuccess(lstItemIap);
                }
                catch (Exception)
                {
                    PopupManager.Instance.HideLoading();
                }
            }, () =>
            {
                // A connection failure shows a fixed flash message, with 3 passed as its second
                // argument, then hides the overlay.
                PopupManager.Instance.ShowFlashMessage("Có lỗi xảy ra", 3);
                PopupManager.Instance.HideLoading();
            });
        }

        public void CreateIapOrder(string productId, int moneyType, string receipData, string systemPayload,
            Action<ResponseModel> callback)
        {
            // Shown before the request; the response and failure handlers below both hide it.
            PopupManager.Instance.ShowLoading(20);

            var body = new Hashtable
            {
                {"ProductId", productId},
                {"MoneyType", moneyType},
                {"ReceiptData", receipData},
                {"SystemPayload", systemPayload}
            };

            POST(DomainConfig.CreateIapOderUrl, body, false, response =>
            {
                // HideLoading comes first, so the overlay is removed even if parsing or the
                // caller's callback then throws.
                PopupManager.Instance.HideLoading();
                var result = JsonConvert.DeserializeObject<ResponseModel>(response.DataAsText);
                // Only a non-negative Code reaches the callback. A negative Code is shown to the
                // player in a command popup, with the server's Message passed to GetErrorMessage,
                // and the caller is not told.
                if (result.Code >= 0)
                {
                    callback(result);
                }
                else
                {
                    PopupManager.Instance.ShowCommandMessage(Utils.GetErrorMessage(result.Code, null, result.Message), null);
                }
            }, () => { PopupManager.Instance.HideLoading(); });
        }
    }
}
