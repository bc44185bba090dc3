/*
 * Holds the server endpoint addresses the game client works from: one string per service call,
 * covering account, login, email, profile, payment, lucky wheel, chart, jackpot and history
 * requests. Three dictionaries pick an address by room or tournament type. The class has no
 * behavior, and every member is a settable property. All values come from whatever fills the
 * object, and any address left unset stays null.
 */
using System.Collections.Generic;

namespace Common.Models.ConfigGame
{
    public class DomainModel
    {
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

        public string ChatHubUrl { get; set; }

        public string PokerJackpotUrl { get; set; }

        /// <summary>
        /// Maps each poker room type to its hub address. Reading a type that has no entry through
        /// the indexer throws KeyNotFoundException, while TryGetValue returns false. The dictionary
        /// itself is null until it is assigned.
        /// </summary>
        public Dictionary<EPokerRoomType, string> PokerHubUrl { get; set; }

        public string GameCcuUrl { get; set; }

        public string GamePlayerProfileUrl { get; set; }

        public string PokerJackPotHistoryUrl { get; set; }

        public string GetCashGameChartUrl { get; set; }

        public string GetCashGameTourUrl { get; set; }

        public string GetTourChartUrl { get; set; }

        public string PokerAccountHistoryUrl { set; get; }

        public string TourJackPotHistoryUrl { get; set; }

        public string PokerTopPlayerUrl { get; set; }

        public string PokerCurrentSessionUrl { set; get; }

        public string PokerChartsUrl { set; get; }

        public string PokerChartsEventUrl { get; set; }

        public string PokerChartsDetailUrl { get; set; }

        public string TourPokerJackpotUrl { get; set; }
        public string PokerTourHistoryUrl { get; set; }

        public string PokerTourInfoUrl { get; set; }

        public string PokerTourProfileUrl { get; set; }

        public string PokerTourTableUrl { get; set; }

        public string PokerTourTableRankUrl { set; get; }

        /// <summary>
        /// Keyed by ETourType, the same way as PokerTourHubUrl below. The two maps are separate
        /// objects, so a type present in one need not be present in the other.
        /// </summary>
        public Dictionary<ETourType, string> PokerTourRegisterUrl { set; get; }

        public Dictionary<ETourType, string> PokerTourHubUrl { set; get; }

        public string DailyLuckyWheelUrl { get; set; }

        public string SpinGemLuckyWheelUrl { get; set; }

        public string GetDailyTurnUrl { get; set; }

        public string CreateIapOderUrl { get; set; }

        public string GetListOrderUrl { get; set; }
    }
}
