using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Assets.Scripts.Models.Poker;
using Assets.Scripts.Models.PokerTournament;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class TournamentLobbyTests
    {
        /// <summary>Logs in as the README does and opens the tournament list.</summary>
        internal static World TourLobby()
        {
            var world = new World().LogIn();
            world.Shows("GameTournament");
            world.Click("GameTournament");
            world.Shows("TxtNumberPlayer");
            return world;
        }

        /// <summary>The players shown by the list's cards (or rows), top to bottom.</summary>
        private static string Players(World world, string card = "GridRoomTemp", string text = "TxtNumberPlayer")
            => string.Join(",", world.Screen.Where(l => l.Contains("PopupListTour(Clone)/" + card) && l.Contains("/" + text + ": ")).Select(l => l.Split(": ")[1]));

        private static int Count(World world, string path) => world.Requests(path).Count;

        /// <summary>The stand-in's present answer of a GET route.</summary>
        internal static JObject Answered(World world, string path) => JObject.Parse(new HttpClient().GetStringAsync(world.Base + path).Result);

        /// <summary>
        /// The list asks for the current tournaments at once and shows each as a card with its fee,
        /// pool, players, start and the one button its account status calls for, soonest first;
        /// the sort dropdown reorders by stake or players and the view button switches to rows.
        /// </summary>
        [Fact]
        public void ListShowsEachTourWithItsButtonSortsAndSwitchesView()
        {
            using var world = TourLobby();
            Assert.Equal("?gameId=1&roomId=0", (string)world.Requests("/gameapi/api/PokerTour/CurrentSession")[0]["query"]);
            Assert.Equal("40,12,8,25", Players(world));
            var card = world.Screen.Where(l => l.Contains("GridRoomTemp(Clone)/")).TakeLast(6);
            Assert.Equal(new[] { "BtnRegister: (button)", "BtnDetail: (button)", "TxtStartTimer: 20h:30 20/12", "TxtFee: 10K", "TxtNumberPlayer: 25", "TxtJackpot: 250.000" },
                card.Select(l => l.Split("(Clone)/")[2]));
            foreach (var button in new[] { "GridRoomTemp/BtnRebuy", "GridRoomTemp(Clone)/BtnJoinTable", "GridRoomTemp(Clone)/TxtMyStatus: Đã đăng ký" })
                Assert.Single(world.Screen, l => l.Contains(button));
            Assert.Equal("Lobby/LobbyContainer/PopupListTour(Clone)/DrSort: [dropdown] Theo thời gian", world.Shows("DrSort"));

            world.Set("DrSort", "Theo số người");
            Assert.Equal("40,25,12,8", Players(world));
            world.Set("DrSort", "Theo mức cược");
            Assert.Equal("12,25,40,8", Players(world));

            world.Click("BtnViewGrid");
            Assert.Equal("12,25,40,8", Players(world, "RoomTemp(Clone)", "TxtPlayerNum"));
            Assert.Contains(world.Screen, l => l.EndsWith("RoomTemp(Clone)/TxtAction: Đăng ký"));
            Assert.Contains(world.Screen, l => l.EndsWith("PopupListTour(Clone)/BtnViewList: (button)"));
            Assert.DoesNotContain(world.Screen, l => l.Contains("BtnViewGrid"));
        }

        /// <summary>
        /// A card's detail asks for the tournament and shows its fee, pool, start, chips, late
        /// registration, blinds and antes, rebuys left and the register button; the tabs list the
        /// prizes, the players and the tables.
        /// </summary>
        [Fact]
        public void DetailShowsTheTourAndItsTabs()
        {
            using var world = TourLobby();
            world.Click("GridRoomTemp/BtnDetail");
            world.Shows("TxtTitle: TOUR #101");
            Assert.Equal("?TournamentID=103", (string)world.Requests("/gameapi/api/PokerTour/GetTournamentInfo")[0]["query"]);
            var shown = world.Screen.Where(l => l.Contains("TourInfo(Clone)/")).Select(l => l.Split("TourInfo(Clone)/")[1]).ToList();
            foreach (var line in new[] { "TxtFund: 250.000", "TxtFee: 10K", "TxtStartTimer: 20h:30 20/12", "TxtStartChip: 10.000", "TxtLateRegister: 45min",
                "TxtCurBlind: 100/200", "TxtNextBlind: 150/300", "TxtCurAnte: 25", "TxtNextAnte: 50", "TxtNumRebuy: 2 lượt", "BtnRegister: (button)" })
                Assert.Contains(line, shown);
            world.Shows("TxtNextTimeBlind: Sau 4 phút");
            world.Shows("TxtMaxChip: 21.000");

            world.Click("TgPrize");
            world.Shows("TourPrizeScrollView/ElementTemp(Clone)/TxtNickname: flop03");
            world.Shows("TourPrizeScrollView/ElementTemp(Clone)/TxtPrize: 150.000");
            world.Click("TgPlayer");
            world.Shows("TourPlayerScrollView/ElementTemp(Clone)/TxtChip: 9.000");
            world.Click("TgTable");
            world.Shows("TourTableScrollView/ElementTemp(Clone)/TxtTable: 5001");
            world.Shows("TourTableScrollView/ElementTemp(Clone)/TxtMinChip: 9.000");
        }

        /// <summary>A tab picked before the detail's players arrive opens with its list hidden.</summary>
        [Fact]
        public void ATabPickedBeforeThePlayersArriveOpensEmpty()
        {
            using var world = TourLobby();
            world.Click("GridRoomTemp/BtnDetail");
            world.Shows("TxtTitle: TOUR #101");
            world.Click("TgPrize");
            world.Shows("TxtMaxChip: 21.000");
            Assert.DoesNotContain(world.Screen, l => l.Contains("TourPrizeScrollView"));
        }

        /// <summary>
        /// Register on a card posts the tournament to its type's register route and refreshes the
        /// list and the balance; register in the detail refreshes the detail too; rebuy posts to
        /// the lost tournament's route.
        /// </summary>
        [Fact]
        public void RegisterAndRebuyPostTheTourAndRefresh()
        {
            using var world = TourLobby();
            var lists = Count(world, "/gameapi/api/PokerTour/CurrentSession");
            var balances = Count(world, "/id/api/Account/GetAccountBalance");
            world.Click("BtnRegister");
            world.Until(() => Count(world, "/gameapi/api/PokerTour/CurrentSession") == lists + 1 && Count(world, "/id/api/Account/GetAccountBalance") >= balances + 2);
            Assert.Equal("101", (string)world.Requests("/s1/api/Game/Register")[0]["form"]["TournamentID"]);

            world.Click("GridRoomTemp/BtnDetail");
            world.Shows("TxtTitle: TOUR #101");
            world.Click("TourInfo(Clone)/BtnRegister");
            world.Until(() => Count(world, "/gameapi/api/PokerTour/GetTournamentInfo") == 2 && Count(world, "/s1/api/Game/Register") == 2);

            world.Click("GridRoomTemp/BtnRebuy");
            world.Until(() => Count(world, "/s3/api/Game/Register") == 1);
            Assert.Equal("103", (string)world.Requests("/s3/api/Game/Register")[0]["form"]["TournamentID"]);
        }

        /// <summary>
        /// A negative register code shows its message and refreshes nothing; a code without a text
        /// shows the code; an answer that is no result shows that the registration failed.
        /// </summary>
        [Fact]
        public void RefusedRegistrationShowsItsMessage()
        {
            using var world = TourLobby();
            var lists = Count(world, "/gameapi/api/PokerTour/CurrentSession");
            world.Answer("POST /s1/api/Game/Register", new { c = -339, m = "" });
            world.Click("BtnRegister");
            world.Shows("Bạn đã đăng ký giải đấu");
            world.Answer("POST /s3/api/Game/Register", new { c = -77, m = "" });
            world.Click("GridRoomTemp/BtnRebuy");
            world.Shows("Lỗi: -77");
            world.Answer("POST /s1/api/Game/Register", "busy");
            world.Click("BtnRegister");
            world.Shows("Đăng ký không hợp lệ");
            Assert.Equal(lists, Count(world, "/gameapi/api/PokerTour/CurrentSession"));
            Assert.Empty(world.Requests("PlayNow"));
        }

        /// <summary>
        /// A lost player may rebuy while under two entries; with two the detail shows the
        /// tournament as over, with no rebuys left.
        /// </summary>
        [Fact]
        public void RebuyIsOfferedOnlyUnderTwoEntries()
        {
            using var world = TourLobby();
            var info = Answered(world, "/gameapi/api/PokerTour/GetTournamentInfo");
            info["TourInfo"]["AccountStatus"] = 2;
            info["Account"]["Entry"] = 1;
            world.Answer("GET /gameapi/api/PokerTour/GetTournamentInfo", info);
            world.Click("GridRoomTemp/BtnDetail");
            world.Shows("TourInfo(Clone)/BtnRebuy");
            world.Shows("TxtNumRebuy: 1 lượt");

            info["Account"]["Entry"] = 2;
            world.Answer("GET /gameapi/api/PokerTour/GetTournamentInfo", info);
            world.Click("TourInfo(Clone)/BtnBack");
            world.Click("GridRoomTemp/BtnDetail");
            world.Shows("TxtMyStatus: Đã kết thúc");
            Assert.DoesNotContain(world.Screen, l => l.Contains("TourInfo(Clone)/BtnRebuy"));
            Assert.Contains(world.Screen, l => l.EndsWith("TxtNumRebuy: 0 lượt"));
        }

        /// <summary>My history asks for my past tournaments and shows each with how it ended.</summary>
        [Fact]
        public void HistoryListsMyPastTours()
        {
            using var world = TourLobby();
            world.Click("BtnHistory");
            world.Shows("PopupHistoryTour(Clone)/GridRoomTemp/TxtMyStatus: Đã kết thúc");
            world.Shows("PopupHistoryTour(Clone)/GridRoomTemp(Clone)/TxtMyStatus: Đã hủy");
            world.Shows("PopupHistoryTour(Clone)/GridRoomTemp/TxtJackpot: 1.500.000");
            Assert.Equal("?room=0&status=-1&page=1&PageSize=100", (string)world.Requests("/gameapi/api/PokerTour/GetAccountAchievement")[0]["query"]);
        }

        /// <summary>A history row's detail shows that tournament and its final ranking.</summary>
        [Fact]
        public void PastTourDetailShowsTheFinalRanking()
        {
            using var world = TourLobby();
            world.Click("BtnHistory");
            world.Shows("PopupHistoryTour(Clone)/GridRoomTemp/BtnDetail");
            world.Click("PopupHistoryTour(Clone)/GridRoomTemp/BtnDetail");
            world.Shows("TxtTourId: POKER TOUR #91 BUY-IN: 10K");
            world.Shows("TxtStatus: Đăng ký");
            world.Shows("HistoryTourScrollView/ElementTemp(Clone)/TxtRank: 1");
            var row = world.Screen.Where(l => l.Contains("HistoryTourScrollView/ElementTemp(Clone)/") && !l.Contains("[image")).Take(6).Select(l => l.Split('/').Last());
            Assert.Equal(new[] { "TxtRank: 1", "TxtNickname: flop03", "TxtPrize: 150.000", "Txtrefund: 5.000", "TxtScore: 50", "TxtChips: 21.000" }, row);
            Assert.Equal("?TournamentID=91&ingame=False&Page=1&PageSize=500", (string)world.Requests("/gameapi/api/PokerTour/GetTopPlayer")[0]["query"]);
            Assert.DoesNotContain(world.Screen, l => l.Contains("TourInfo(Clone)"));
        }

        /// <summary>The five tournament calls no screen uses hand their callbacks the parsed answers.</summary>
        [Fact]
        public void UnusedTourCallsHandBackParsedAnswers()
        {
            using var world = TourLobby();
            var connector = GameManager.Instance.Connector;
            List<TournamentSession> history = null;
            List<EventCharts> events = null;
            List<TournamentChartDetail> details = null;
            PokerTournamentProfile tourProfile = null;
            PokerPlayerProfile profile = null;
            connector.GetHistoryPoker(10000, 1, 0, 1, 20, r => history = r);
            connector.GetChartsEventPoker(2026, 12, 18, r => events = r);
            connector.GetChartsDetailPoker(1001, "91", 1, 20, r => details = r);
            connector.GetTourPokerProfile(1001, r => tourProfile = r);
            connector.GetGamePlayerProfile(1001, 1, "7", r => profile = r);
            world.Until(() => history != null && events != null && details != null && tourProfile != null && profile != null);
            Assert.Equal(91, history.Single().TournamentID);
            Assert.Equal("flop03", events.Single().Nickname);
            Assert.Equal(2, details.Count);
            Assert.Equal(12, tourProfile.TotalTours);
            Assert.Equal("tester01", profile.Nickname);
            Assert.Equal("?accountID=1001&gameId=1&tableId=7", (string)world.Requests("/gameapi/api/Poker/GetAccountProfile")[0]["query"]);
        }
    }
}
