/*
 * Collects the server addresses the client calls into one object whose constructor fills them all
 * with fixed values. These cover account and login endpoints, the versioned asset bundle base,
 * chat and poker hub addresses, poker and tournament data endpoints, and lucky wheel and payment
 * endpoints. Every property has a public setter, so code holding the instance can replace any
 * address after construction.
 */
using System.Collections.Generic;
using Common.Models.ConfigGame;
using UnityEngine;

namespace Assets.Scripts.Configs
{
    public class DomainConfig
    {
        /// <summary>
        /// Ends with a slash after the truncated app version, so GameAssetBundle appends its game
        /// segment and bundle name directly.
        /// </summary>
        public string AssetBundleUrl { get; set; }
        public string LoginUrl { get; set; }
        public string LogoutUrl { get; set; }
        public string RegisterUrl { get; set; }
        public string AuthenCaptchaUrl { get; set; }
        public string CheckAuthenticatedUrl { get; set; }
        public string ForgotPasswordUrl { get; set; }
        public string GetAccountBalance { get; set; }
        public string GetAccountInfoUrl { get; set; }
        public string GetProfileUrl { get; set; }
        public string UpdatePassUrl { get; set; }
        public string SendMailResetPassUrl { get; set; }
        public string ResetpassByEmail { get; set; }
        public string UpdateEmailUrl { get; set; }
        public string SendMailOtpUrl { get; set; }
        public string VerifyEmailUrl { get; set; }
        public string ChangeEmailUrl { get; set; }
        public string ResendEmailOtpUrl { get; set; }
        public string LoginFbUrl { get; set; }
        public string UpdateNicknameUrl { get; set; }
        public string UpdateAvatarUrl { get; set; }
        public string LoginGuessUrl { get; set; }
        public string TransactionLogUrl { get; set; }
        public string CollectTimeBonusUrl { get; set; }

        public DomainConfig()
        {
            AssetBundleUrl = "https://portal.example/appasset/PokerPortal/";
            AssetBundleUrl = AssetBundleUrl + Application.version.Substring(0, System.Math.Min(6, Application.version.Length)) + "/";

            LoginUrl = "https://portal.example/id/api/Account/Authentication";
            RegisterUrl = "https://portal.example/id/api/Account/CreateAccount";
            LogoutUrl = "https://portal.example/id/api/Account/Logout";
            // Captcha length and image size are fixed in the query string.
            AuthenCaptchaUrl = "https://portal.example/id/api/Captcha/Get?length=4&width=103&height=36";
            CheckAuthenticatedUrl = "https://portal.example/id/api/Account/CheckAuthenticated";
            GetAccountBalance = "https://portal.example/id/api/Account/GetAccountBalance";
            GetAccountInfoUrl = "https://portal.example/id/api/Account/GetProfile";
            // Ends with an open query parameter, so the account ID goes on the end of the string;
            // GetCashGameTourUrl and GetTourChartUrl follow the same pattern with their own
            // values.
            GetProfileUrl = "https://portal.example/gameapi/api/common/GetGameProfile?accountID=";
            UpdatePassUrl = "https://portal.example/id/api/Account/ChangePassword";
            SendMailResetPassUrl = "https://portal.example/id/api/Account/SendEmailResetPass";
            ResetpassByEmail = "https://portal.example/id/api/Account/ResetPassByEmail";
            UpdateEmailUrl = "https://portal.example/id/api/Account/UpdateEmail";
            // SendMailOtpUrl and ResendEmailOtpUrl are given the same endpoint.
            SendMailOtpUrl = "https://portal.example/id/api/Account/ReSendEmailOTP";
            VerifyEmailUrl = "https://portal.example/id/api/Account/VerifyEmail";
            ChangeEmailUrl = "https://portal.example/id/api/Account/ChangeEmail";
            ResendEmailOtpUrl = "https://portal.example/id/api/Account/ReSendEmailOTP";
            LoginFbUrl = "https://portal.example/id/api/Mobile/FacebookLogin";
            UpdateNicknameUrl = "https://portal.example/id/api/Account/UpdateNickName";
            UpdateAvatarUrl = "https://portal.example/id/api/Account/UpdateAvatar";
            LoginGuessUrl= "https://portal.example/id/api/Mobile/Authentication";
            TransactionLogUrl = "https://portal.example/id/api/Account/GetHistory";
            CollectTimeBonusUrl = "https://portal.example/id/api/Account/CollectTimeBonus";


            #region Chat

            // This hub address and those in the poker dictionaries carry no scheme, unlike the
            // HTTP endpoints.
            ChatHubUrl = "portal.example/chat/";

            #endregion

            #region Poker

            PokerJackpotUrl = "https://portal.example/gameapi/api/Poker/GetJackPot";
            // All nine cash room types map to the same hub address, so moving one room means
            // editing only its own entry.
            PokerHubUrl = new Dictionary<EPokerRoomType, string>
            {
                {EPokerRoomType.Room1, "portal.example/p1"},
                {EPokerRoomType.Room2, "portal.example/p1"},
                {EPokerRoomType.Room3, "portal.example/p1"},
                {EPokerRoomType.Room4, "portal.example/p1"},
                {EPokerRoomType.Room5, "portal.example/p1"},
                {EPokerRoomType.Room6, "portal.example/p1"},
                {EPokerRoomType.Room7, "portal.example/p1"},
                {EPokerRoomType.Room8, "portal.example/p1"},
                {EPokerRoomType.Room9, "portal.example/p1"},
            };

            GameCcuUrl = "https://portal.example/gameapi/api/Poker/GetCCU";
            GamePlayerProfileUrl = "https://portal.example/gameapi/api/Poker/GetAccountProfile";
            PokerJackPotHistoryUrl = "https://portal.example/gameapi/api/Poker/GetListJackPot";
            GetCashGameChartUrl = "https://portal.example/gameapi/api/Poker/GetCashGameCharts";
            GetCashGameTourUrl = "https://portal.example/gameapi/api/Poker/GetCashGameTour?dateTime=";
            GetTourChartUrl = "https://portal.example/gameapi/api/Poker/GetTourChart?TourId=";
            // The room and status query values are fixed in the string.
            PokerAccountHistoryUrl = "https://portal.example/gameapi/api/PokerTour/GetAccountAchievement?room=0&status=-1";
            TourJackPotHistoryUrl = "https://portal.example/gameapi/api/PokerTour/JackPotHistory";
            PokerTopPlayerUrl = "https://portal.example/gameapi/api/PokerTour/GetTopPlayer";
            PokerCurrentSessionUrl = "https://portal.example/gameapi/api/PokerTour/CurrentSession";
            PokerChartsUrl = "https://portal.example/gameapi/api/PokerTour/GetCharts";
            PokerChartsEventUrl = "https://portal.example/gameapi/api/PokerTour/GetEventCharts";
            PokerChartsDetailUrl = "https://portal.example/gameapi/api/PokerTour/GetTournamentChartDetail";
            TourPokerJackpotUrl = "https://portal.example/gameapi/api/PokerTour/GetJackPot";
            PokerTourHistoryUrl = "https://portal.example/gameapi/api/PokerTour/GetTourHistory";
            PokerTourInfoUrl = "https://portal.example/gameapi/api/PokerTour/GetTournamentInfo";
            PokerTourProfileUrl = "https://portal.example/gameapi/api/PokerTour/GetAccountProfile";
            PokerTourTableUrl = "https://portal.example/gameapi/api/PokerTour/GetTableData";
            PokerTourTableRankUrl = "https://portal.example/gameapi/api/PokerTour/GetTableRank";

            // Unlike the cash rooms, each tournament type has its own register endpoint and hub.
            // The same five ETourType keys appear in both dictionaries, and a type missing from
            // either throws on indexer lookup.
            PokerTourRegisterUrl = new Dictionary<ETourType, string>
            {
                {ETourType.Room1, "https://portal.example/s1/api/Game/Register"},
                {ETourType.Room2, "https://portal.example/s2/api/Game/Register"},
                {ETourType.Room3, "https://portal.example/s3/api/Game/Register"},
                {ETourType.Room4, "https://portal.example/s4/api/Game/Register"},
                {ETourType.Room5, "https://portal.example/s5/api/Game/Register"}
            };

            PokerTourHubUrl = new Dictionary<ETourType, string>
            {
                {ETourType.Room1, "portal.example/s1"},
                {ETourType.Room2, "portal.example/s2"},
                {ETourType.Room3, "portal.example/s3"},
                {ETourType.Room4, "portal.example/s4"},
                {ETourType.Room5, "portal.example/s5"},
            };


            #endregion

            #region Minigame
            
            GetDailyTurnUrl = "https://portal.example/vqmm/api/Spin/GetTurnSpin";
            DailyLuckyWheelUrl = "https://portal.example/vqmm/api/Spin/Spin";
            SpinGemLuckyWheelUrl = "https://portal.example/vqmm/api/Spin/SpinGem";
            #endregion

            #region Vip
            GetListOrderUrl = "https://portal.example/payment/api/payment/GetListIapItem";
            CreateIapOderUrl = "https://portal.example/payment/api/payment/CreateIapOrder";
            #endregion
        }

        public string ChatHubUrl { get; set; }

        public string PokerJackpotUrl { get; set; }
        /// <summary>
        /// Keyed by room type; a room absent here has no hub address.
        /// </summary>
        public Dictionary<EPokerRoomType, string> PokerHubUrl { get; set; }
        public string GameCcuUrl { get; set; }
        public string GamePlayerProfileUrl { get; set; }
        public string PokerJackPotHistoryUrl { get; set; }
        public string GetCashGameChartUrl { get; set; }
        public string GetCashGameTourUrl { get; set; }
        public string GetTourChartUrl { get; set; }
        public string PokerAccountHistoryUrl { get; set; }
        public string TourJackPotHistoryUrl { get; set; }
        public string PokerTopPlayerUrl { get; set; }
        public string PokerCurrentSessionUrl { get; set; }
        public string PokerChartsUrl { get; set; }
        public string PokerChartsEventUrl { get; set; }
        public string PokerChartsDetailUrl { get; set; }
        public string TourPokerJackpotUrl { get; set; }
        public string PokerTourHistoryUrl { get; set; }
        public string PokerTourInfoUrl { get; set; }
        public string PokerTourProfileUrl { get; set; }
        public string PokerTourTableUrl { get; set; }
        public string PokerTourTableRankUrl { get; set; }
        public Dictionary<ETourType, string> PokerTourRegisterUrl { get; set; }
        public Dictionary<ETourType, string> PokerTourHubUrl { get; set; }

        #region Mini Game

        public string DailyLuckyWheelUrl { get; set; }
        public string SpinGemLuckyWheelUrl { get; set; }
        public string GetDailyTurnUrl { get; set; }

        #endregion

        #region Vip
        public string CreateIapOderUrl { get; set; }
        public string GetListOrderUrl { get; set; }

        #endregion
    }
}
