/*
 * Drives the lobby after login through World: a test answers chosen web calls, logs in, clicks
 * lobby buttons and waits on screen lines, then checks the logged requests. LogIn waits for the
 * header name before any test continues. SpinGemWheel first sets the balance answer, so the gem
 * count is known before the wheel opens. Pause gives newly opened popups an engine run so their
 * buttons respond.
 */
using System.Linq;
using Assets.Scripts.Managers.Lobby.Common;
using Assets.Scripts.Managers.Lobby.LuckyWheels;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The lobby's jobs after login: rankings, jackpots, transaction log, lucky wheels, shop and
    /// purchases, and the cash-room list, each from the lobby's buttons against the server's
    /// stand-in.
    /// </summary>
    public class LobbyTests
    {
        /// <summary>Logs in by e-mail as the README does and waits for the lobby's header.</summary>
        private static World LogIn(World world)
        {
            // The header name shows only after login has finished, so later clicks do not reach a
            // half-built lobby.
            world.LogIn().Shows("TxtName: tester01");
            return world;
        }

        /// <summary>Logs in holding the given gems and spins the gem wheel.</summary>
        private static World SpinGemWheel(long gems)
        {
            var world = new World();
            // The answer is set before login so the lobby reads the given gem count from the
            // start.
            world.Answer("GET /id/api/Account/GetAccountBalance", new { GoldBalance = gems, CoinBalance = 500000, Level = 2 });
            LogIn(world);
            world.Click("BtnLuckyWheel");
            Pause();
            world.Click("LuckyWheel(Clone)/BtnSpin");
            return world;
        }

        /// <summary>A user's pause between two clicks: a popup just opened wires its buttons in Start.</summary>
        private static void Pause() => UnityEngine.EngineLoop.Run(0.1f);

        /// <summary>
        /// This fails if any screen line contains the text.
        /// </summary>
        private static void Lacks(World world, string text) => Assert.DoesNotContain(world.Screen, l => l.Contains(text));

        [Fact]
        public void YearlyRankingListsChipWinsThenTournamentPoints()
        {
            using var world = LogIn(new World());
            world.Click("BtnRank");
            world.Shows("TxtLabelScore: Thắng");
            world.Shows("TxtNickname: winner01");
            world.Shows("TxtScore: 12.500.000");
            world.Click("TgTour");
            world.Shows("TxtLabelScore: Điểm");
            world.Shows("TxtNickname: shark07");
            world.Shows("TxtScore: 4.520");
            // The tournament tab asks for the chart with channel 2.
            Assert.Contains("&chanel=2", (string)world.Requests("/gameapi/api/PokerTour/GetCharts").Last()["query"]);

            // Closed before its chart arrives: opened again, it shows every row the closed popup got.
            world.Click("PopupRank(Clone)/BtnClose");
            world.Click("BtnRank");
            world.Click("PopupRank(Clone)/BtnClose");
            world.Until(() => world.Requests("/gameapi/api/PokerTour/GetCharts").Count == 3);
            // The short engine run lets the pending answers land in the closed popups.
            UnityEngine.EngineLoop.Run(0.3f);
            world.Click("BtnRank");
            // Reopened, the list shows exactly the two rows those answers delivered, in order.
            Assert.Equal(new[] { "shark07", "tester01" }, world.Screen.Where(l => l.Contains("/TxtNickname: ")).Select(l => l.Split(": ")[1]));
        }

        [Fact]
        public void JackpotCountsUpInThePokerAndTournamentLists()
        {
            using var world = LogIn(new World());
            world.Click("GameTexas");
            // The first jackpot line read is not yet the total, because the value counts up before
            // it settles.
            Assert.DoesNotContain("152.300.000", world.Shows("BtnJackpot/Text: "));
            world.Shows("BtnJackpot/Text: 152.300.000");
            world.Click("BtnBack");
            world.Click("GameTournament");
            world.Shows("BtnJackpotTour/Text: 48.750.000");
        }

        [Fact]
        public void JackpotHistoryListsCashThenTournamentJackpots()
        {
            using var world = LogIn(new World());
            world.Click("GameTexas");
            world.Click("BtnJackpot");
            world.Shows("JackpotPokerScrollView/ElementTemp(Clone)/TxtTime: 21:15 02/03/2026");
            world.Shows("TxtSession: #88123");
            world.Shows("TxtBetValue: 10.000");
            world.Shows("TxtPrize: +75.000.000");
            var row = Player.Host.Find<JackpotHistoryElement>("JackpotPokerScrollView/ElementTemp(Clone)");
            // A row's five card images are read directly from the element: the first four and then
            // SpCards11.
            Assert.Equal(new[] { "SpCards12", "SpCards25", "SpCards38", "SpCards51", "SpCards11" }, row.ImgCards.Select(i => i.sprite.name));
            world.Click("PopupStatistic(Clone)/BtnClose");
            world.Click("BtnBack");
            world.Click("GameTournament");
            world.Click("BtnJackpotTour");
            world.Shows("JackpotHistoryScrollView/ElementTemp(Clone)/TxtNickName: shark07");
            world.Shows("TxtSession: #99001");
        }

        [Fact]
        public void TransactionLogAsksEachTabWithItsTypes()
        {
            using var world = LogIn(new World());
            world.Click("BtnSetting");
            world.Click("BtnHistory");
            world.Shows("TxtSession: #700123");
            world.Shows("TxtDate: 01/03/2026 09:30");
            world.Shows("TxtService: Poker");
            world.Shows("TxtChange: -20.000");
            world.Shows("TxtBalance: 480.000");
            world.Shows("TxtDescription: Vào bàn 1K/2K");
            const string path = "/id/api/Account/GetHistory";
            // The log opens with at least two history requests, and the test counts from there.
            world.Until(() => world.Requests(path).Count >= 2);
            // Each tab maps to a Type and Moneytype pair in the query.
            foreach (var (tab, types) in new[] { ("TgInChip", "?Type=2&Moneytype=1"), ("TgPlayCoin", "?Type=1&Moneytype=2"), ("TgInCoin", "?Type=2&Moneytype=2"), ("TgPlayChip", "?Type=1&Moneytype=1") })
            {
                var asked = world.Requests(path).Count;
                world.Click(tab);
                world.Until(() => world.Requests(path).Count > asked);
                // Only the part before the page parameter is compared, so paging does not matter.
                Assert.Equal(types, ((string)world.Requests(path).Last()["query"]).Split("&Page")[0]);
            }
        }

        [Fact]
        public void DailyWheelSpinsToThePrizeThenOpensTheGemWheel()
        {
            using var world = new World();
            // One free turn makes the daily wheel open on login.
            world.Answer("GET /vqmm/api/Spin/GetTurnSpin", new { Balance = 1 });
            LogIn(world);
            world.Shows("DailyBonus(Clone)/BtnSpin");
            Pause();
            world.Click("DailyBonus(Clone)/BtnSpin");
            world.Shows("TxtTotal: 7.500");
            world.Shows("TxtResult: 5.000");
            // The total 7.500 is the result 5.000 times the VIP factor 1.5.
            world.Shows("TxtVip: 1.5");
            var wheel = Player.Host.Find<LuckyWheelManager>("DailyBonus(Clone)");
            // The angle is normalised into the range 0 to 360. For example, −324 gives −324 % 360
            // = −324, then +360 = 36, then % 360 = 36, which must be within 1 degree of 36.
            Assert.Equal(36f, (wheel.MainCircle.transform.localEulerAngles.z % 360 + 360) % 360, 1f);
            // Confirming closes the daily wheel and opens the gem wheel.
            world.Click("DailyBonus(Clone)/BtnConfirm");
            world.Shows("LuckyWheel(Clone)/BtnSpin");
            world.Shows("TxtXXBalance: 510.000");
            Lacks(world, "DailyBonus(Clone)");
        }

        [Fact]
        public void GemWheelSpinsAndTakesTheAnswersBalances()
        {
            // Ten gems is enough to spin.
            using var world = SpinGemWheel(10);
            world.Shows("TxtTotal: 100.000");
            world.Click("LuckyWheel(Clone)/BtnConfirm");
            // The gem count drops to 0, and the chip balance shown matches the 500.000 answered at
            // login plus the 100.000 won.
            world.Shows("TxtGoldBalance: 0");
            world.Shows("UIInLobby/Info/BgXX/TxtXXBalance: 600.000");
            Assert.NotNull(world.Requests("/vqmm/api/Spin/SpinGem").Single()["cookie"]);
        }

        [Fact]
        public void ShopOpensOnTheGemOrChipTabWithItsPackages()
        {
            using var world = LogIn(new World());
            world.Click("BtnAddGold");
            // The gem tab opens first and lists its packages. Switching to the chip tab removes
            // the gem rows.
            world.Shows("TxtLabelChip: Gem");
            world.Shows("TempGoldElement(Clone)/TxtChip: 500K");
            world.Shows("TxtVip: 5");
            world.Shows("TxtBonus: 5VP");
            world.Shows("TxtPrice: 220.000");
            world.Click("TgChip");
            world.Shows("TxtLabelChip: Chip");
            world.Shows("TempChipElement(Clone)/TxtPrice: 22.000");
            Lacks(world, "TempGoldElement(Clone)");
            // Distinct reduces the repeated requests to one per tab: money type 1 for gems, 0 for
            // chips.
            Assert.Equal(new[] { "?gameId=0&moneyType=1", "?gameId=0&moneyType=0" },
                world.Requests("/payment/api/payment/GetListIapItem").Select(r => (string)r["query"]).Distinct());
        }

        [Fact]
        public void BuyingIsRefusedUnpaidAndOrderedWhenPaid()
        {
            using var world = LogIn(new World());
            // This button opens the shop on the chip tab.
            world.Click("BtnAddXX");
            world.Shows("TempChipElement(Clone)/TxtPrice: 220.000");
            Pause();
            // Without PayNextPurchase the store declines the purchase, and no order is sent.
            world.Click("BtnBuy#2");
            world.Shows("Mua hàng không thành công : PaymentDeclined");
            Assert.Empty(world.Requests("/payment/api/payment/CreateIapOrder"));
            // The new balance answer is what the lobby shows after a paid purchase.
            world.Answer("GET /id/api/Account/GetAccountBalance", new { GoldBalance = 20, CoinBalance = 1000000, Level = 2 });
            TestStore.PayNextPurchase();
            world.Click("BtnBuy#2");
            world.Shows("Bạn đã mua Chip thành công");
            world.Shows("UIInLobby/Info/BgXX/TxtXXBalance: 1.000.000");
            // Exactly one order is sent, for the paid purchase, and its form carries the product,
            // money type 0 and the store's receipt.
            var order = world.Requests("/payment/api/payment/CreateIapOrder").Single()["form"];
            Assert.Equal("poker.chip.500k", (string)order["ProductId"]);
            Assert.Equal("0", (string)order["MoneyType"]);
            Assert.Contains("poker.chip.500k", (string)order["SystemPayload"]);
            Assert.Contains("\"Store\":\"GooglePlay\"", (string)order["ReceiptData"]);
        }

        [Fact]
        public void CashRoomListShowsStakesBuyInsAndPlayers()
        {
            using var world = LogIn(new World());
            world.Click("GameTexas");
            world.Shows("PokerRoomTemp/TxtBetValue: 1K/2K");
            world.Shows("PokerRoomTemp/TxtBuyIn: 20K/200K");
            world.Shows("PokerRoomTemp/TxtNumPlayer: 17");
            world.Shows("TxtBetValue: 5M/10M");
            world.Shows("TxtBuyIn: 100M/1B");
            // Nine room buttons are listed.
            Assert.Equal(9, world.Screen.Count(l => l.Contains("/BtnRoom: (button)")));
            // The first player-count query names game 13 and money type 2.
            Assert.Equal("?gameId=13&moneyType=2", (string)world.Requests("/gameapi/api/Poker/GetCCU").First()["query"]);
        }

        /// <summary>
        /// Signed out, the gem wheel and the two game lobbies refuse with the sign-in message and
        /// open nothing (their buttons are hidden then, so the lobby manager is asked directly).
        /// </summary>
        [Fact]
        public void SignedOutPlayersAreRefusedTheWheelAndTheGameLobbies()
        {
            using var world = new World();
            world.Shows("BtnLoginMail");
            var lobby = Assets.Scripts.Managers.Lobby.LobbyManager.Instance;
            // Each lobby action is called directly, and each must show the sign-in message.
            foreach (var show in new System.Action[] { lobby.ShowLuckyWheel, lobby.ShowLobbyPoker, lobby.ShowLobbyTournament })
            {
                show();
                world.Shows("TxtMessage: Bạn chưa đăng nhập, xin vui lòng thử lại.");
            }
            Assert.DoesNotContain(world.Screen, l => l.Contains("LuckyWheel(Clone)") || l.Contains("PopupPokerLobby(Clone)") || l.Contains("PopupListTour(Clone)"));
        }

        [Fact]
        public void GemWheelBelowTenGemsAndRoomsAboveTheChipsAreRefused()
        {
            using var world = SpinGemWheel(9);
            // Nine gems is below the ten a spin needs, so the wheel refuses without a request.
            world.Shows("Bạn không đủ Gem để quay");
            world.Click("LuckyWheel(Clone)/BtnClose");
            world.Click("GameTexas");
            world.Shows("TxtBuyIn: 100M/1B");
            // The ninth room needs 100.000.000 chips, far more than the 500.000 answered balance.
            world.Click("BtnRoom#9");
            world.Shows("Bạn không thể vào phòng này, bạn cần tối thiểu: 100.000.000 Chip để vào bàn");
            Assert.Empty(world.Requests("/vqmm/api/Spin/SpinGem"));
            // No hub connection is logged, so the refused room never connected.
            Assert.DoesNotContain(world.Log(), e => (string)e["kind"] == "hub");
        }

        [Fact]
        public void RefusedSpinEmptyShopAndRefusedOrderShowTheirMessages()
        {
            using var world = new World();
            world.Answer("GET /vqmm/api/Spin/GetTurnSpin", new { Balance = 1 });
            // A failed spin status shows the generic error and re-enables the spin button.
            world.Answer("POST /vqmm/api/Spin/Spin", new { ResponseStatus = -1 });
            // An empty package list shows the maintenance message.
            world.Answer("GET /payment/api/payment/GetListIapItem", new object[0]);
            world.Answer("POST /payment/api/payment/CreateIapOrder", new { c = -99, m = "" });
            LogIn(world);
            world.Shows("DailyBonus(Clone)/BtnSpin");
            Pause();
            world.Click("DailyBonus(Clone)/BtnSpin");
            world.Shows("Có lỗi xảy ra, vui lòng thử lại sau.");
            world.Shows("DailyBonus(Clone)/BtnSpin: (button)");
            world.Click("DailyBonus(Clone)/BtnClose");
            world.Click("BtnAddXX");
            world.Shows("Hệ thống Shop đang bảo trì, mời bạn quay lại sau");
            // The gem list is answered again before switching tabs, so the gem tab finds a
            // package.
            world.Answer("GET /payment/api/payment/GetListIapItem", new[] { new { ProductIapId = "poker.gem.10", Amount = 10, VndAmount = 22000 } });
            world.Click("TgGold");
            world.Shows("TempGoldElement(Clone)/TxtPrice: 22.000");
            Pause();
            TestStore.PayNextPurchase();
            world.Click("BtnBuy");
            // Order code -99 shows the busy message. The order was still sent once, with money
            // type 1 for gems, and no success message appears.
            world.Shows("Hệ thống đang bận xin vui lòng quay lại sau");
            Assert.Equal("1", (string)world.Requests("/payment/api/payment/CreateIapOrder").Single()["form"]["MoneyType"]);
            Lacks(world, "thành công");
        }
    }
}
