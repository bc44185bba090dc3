/*
 * Drives the cash poker table end to end through World: a helper logs in, opens the cash-room
 * list, enters the first room and sits down, and each test then clicks, types or pushes game-hub
 * and chat events and waits on screen lines. Requests and Log record what the client sent, so
 * tests check the outgoing hub invocations and web queries. Seat, Session and Turn build the JSON
 * the server would push. Merge lets each test override only the fields it cares about.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The cash table: from the cash-room list into a table over PokerHub, and every table job
    /// driven by clicks and the server's events; table chat over chatHub.
    /// </summary>
    public class CashTableTests
    {
        /// <summary>
        /// Hub and Chat are the paths that Push and Drop use to pick the connection an event
        /// arrives on or is cut from.
        /// </summary>
        private const string Hub = "/p1/GameHub";
        private const string Chat = "/chat/chatHub";

        #region Jobs

        [Fact]
        public void EntersATable()
        {
            // With sit false the helper stops right after clicking the room, so the buy-in dialog
            // is still open.
            using var world = AtTable(sit: false);
            world.Shows("Poker/BtnOption");
            // The join is sent asynchronously, so the test waits for it before calling Single,
            // which throws if the request has not arrived yet.
            world.Until(() => world.Requests("JoinRoom").Count == 1);
            var join = world.Requests("JoinRoom").Single();
            Assert.Equal(Hub, (string)join["hub"]);
            // These two leading arguments also start the PlayNow and BuyIn argument lists in other
            // tests.
            Assert.Equal("[1000,2]", join["args"].ToString(Newtonsoft.Json.Formatting.None));
            Assert.NotNull((string)join["cookie"]);
        }

        [Fact]
        public void SitsDownWithABuyIn()
        {
            using var world = AtTable(sit: false);
            // The dialog opens at the minimum buy-in, and one click of BtnAdd raises the amount
            // from 20.000 to 22.000.
            world.Shows("BuyChip/Container/TxtMin: 20.000");
            world.Shows("TxtMax: 200.000");
            world.Click("BuyChip/Container/BtnAdd");
            world.Shows("TxtChips: 22.000");
            world.Click("BtnAgree");
            world.Shows("PlayerManagers0/TxtChip: 22.000");
            // The amount chosen with BtnAdd, 22000, is the third argument, after the same two room
            // arguments that JoinRoom used.
            Assert.Equal("[1000,2,22000,false]", Args(world, "PlayNow"));
            world.Shows("PlayerManagers0/TxtName: tester01");
            world.Shows("Background/TxtInfo1: Bàn: 101");
            world.Shows("Background/TxtInfo3: #7001");
            world.Shows("FlashMessage/TxtMessage: CHỜ NGƯỜI CHƠI");
        }

        [Fact]
        public void OthersJoinLeaveAndLoseConnection()
        {
            // The default helper has already seated the account with the minimum 20.000.
            using var world = AtTable();
            // The other player sits at position 2, which appears as slot 4 because the own seat is
            // position 0.
            world.Push(Hub, "PlayerJoinRoom", Other());
            world.Shows("PlayerManagers4/TxtName: player02");
            // Status 0 marks the seat as disconnected without removing it.
            world.Push(Hub, "UpdateConnectionStatus", new { Id = 1002, Status = 0 });
            world.Shows("PlayerManagers4/TxtDisconnected: MẤT KẾT NỐI");
            // Once the player leaves, every line for slot 4 disappears, and the test waits for
            // that instead of for a single label.
            world.Push(Hub, "PlayerLeave", 1002, new { c = 0 });
            world.Until(() => !world.Screen.Any(l => l.Contains("PlayerManagers4")));
        }

        [Fact]
        public void PlaysAHand()
        {
            using var world = AtTable();
            // The own cards 12 and 25 show as their sprites, the other player's -1 cards show as
            // hidden backs, and BetInRound 2000 shows as a 2.000 chip bet.
            world.Push(Hub, "ChangePhrase", 10, Session(2, null, Me(new { BetInRound = 1000 }), Other(new { BetInRound = 2000 })));
            world.Shows("PlayerManagers0/CardPlayer/PokerCard0/Image: [image CardSprites12]");
            world.Shows("PlayerManagers0/CardPlayer/PokerCard1/Image: [image CardSprites25]");
            world.Shows("PlayerManagers4/CardPlayer/CardHide0: [image CardHideSprite]");
            world.Shows("PlayerManagers4/ChipBet/TxtChip: 2.000");
            // The dealer marker moves from the own account to the other player, so it appears on
            // slot 4.
            world.Push(Hub, "ChangeDealer", 1001, 1002);
            world.Shows("PlayerManagers4/ObjDealer: [image Dealer]");
            // In phrase 3 the round's bets are gathered into TempPot 3000, so no ChipBet line
            // remains, and the third community card sits at index 2.
            world.Push(Hub, "ChangePhrase", 10, Session(3, new { TempPot = 3000, CommunityCards = Cards(1, 2, 3) }, Me(), Other()));
            world.Shows("ComCards2/Image: [image CardSprites3]");
            world.Shows("ChipPot/TxtChip: 3.000");
            Assert.DoesNotContain(world.Screen, l => l.Contains("ChipBet"));
            // With all five community cards, the cards at indices 3 and 4 are 40 and 51.
            world.Push(Hub, "ChangePhrase", 10, Session(5, new { CommunityCards = Cards(1, 2, 3, 40, 51) }, Me(), Other()));
            world.Shows("ComCards3/Image: [image CardSprites40]");
            world.Shows("ComCards4/Image: [image CardSprites51]");
        }

        [Fact]
        public void Acts()
        {
            using var world = AtTable();
            // The turn offers actions 1, 2, 5 and 6, so Bet shows but Call and Raise do not. Each
            // tuple is (action, min, max).
            world.Push(Hub, "StartActions", 15, Turn(1001, (1, 0, 0), (2, 2000, 20000), (5, 0, 0), (6, 20000, 0)), 15);
            world.Shows("PanelButton/BtnBet");
            Assert.DoesNotContain(world.Screen, l => l.Contains("BtnCall") || l.Contains("BtnRaise"));
            foreach (var button in new[] { "BtnCheck", "BtnFold", "BtnAllin", "BtnBet" }) world.Click(button);
            // BtnBet only opens the betting panel, and the panel needs a short engine run before
            // its buttons respond.
            UnityEngine.EngineLoop.Run(0.1f);
            // One click of BtnAdd moves the bet from its minimum 2000 to 4.000.
            world.Click("BettingManager/BtnAdd");
            world.Shows("BettingManager/TxtBetValue1: 4.000");
            world.Click("BettingManager/BtnConfirm");
            // The second turn offers call (3) at 1000 and raise (4), so the call amount shows as
            // 1.000.
            world.Push(Hub, "StartActions", 15, Turn(1001, (3, 1000, 0), (4, 4000, 20000)), 15);
            world.Shows("PanelButton/TxtCall: 1.000");
            world.Click("BtnCall");
            // Five Bet requests go out: check, fold, all-in, the confirmed bet and the call.
            // Opening the panel with BtnBet sends nothing.
            world.Until(() => world.Requests("Bet").Count == 5);
            // Each Bet carries the amount, then the action code, then the two room arguments.
            // All-in sends its min 20000, check and fold send 0, and the panel's bet sends 4000.
            Assert.Equal(new[] { "[0,1,1000,2]", "[0,5,1000,2]", "[20000,6,1000,2]", "[4000,2,1000,2]", "[1000,3,1000,2]" },
                world.Requests("Bet").Select(b => b["args"].ToString(Newtonsoft.Json.Formatting.None)));
            // The last argument, 19000, becomes the shown chip count, and action 3 shows its
            // label.
            world.Push(Hub, "FinishActions", 1001, new { Action = 3, Amount = 1000, BetInRound = 1000 }, 3000, Me(), 19000L);
            world.Shows("PlayerManagers0/TxtAction: THEO");
            world.Shows("PlayerManagers0/TxtChip: 19.000");
            // The refund's third argument, 20000, replaces the shown chip count.
            world.Push(Hub, "refund", 1001, 1000, 20000, 2000);
            world.Shows("PlayerManagers0/TxtChip: 20.000");
        }

        [Fact]
        public void UsesAutoActions()
        {
            using var world = AtTable();
            // The own seat lists three auto actions with auto 3 selected. The entry marked not
            // valid has no toggle on screen, and the test expects that missing toggle to be
            // TgCall.
            var autos = new[] { new { Action = 3, Valid = true, Value = 0 }, new { Action = 2, Valid = false, Value = 1000 }, new { Action = 4, Valid = true, Value = 0 } };
            world.Push(Hub, "ChangePhrase", 10, Session(2, null, Me(new { AutoList = autos, Auto = 3 }), Other()));
            world.Shows("PanelAuto/TgCheck: [x]");
            world.Shows("PanelAuto/TgFold: [ ]");
            Assert.DoesNotContain(world.Screen, l => l.Contains("TgCall"));
            world.Click("TgCheck");
            // The assertion reads the second RegisterAuto, sent by unticking the selected toggle,
            // and it carries 0 as the auto action.
            world.Until(() => world.Requests("RegisterAuto").Count == 2);
            Assert.Equal("[0,1000,2]", world.Requests("RegisterAuto")[1]["args"].ToString(Newtonsoft.Json.Formatting.None));
        }

        [Fact]
        public void ShowsTheShowdown()
        {
            using var world = AtTable();
            world.Push(Hub, "PlayerJoinRoom", Other());
            // The winner's best hand is own card 12 plus community cards 1, 2, 3 and 40. Only
            // those cards get a border, so PokerCard1 (25) and ComCards4 (51) must not.
            var winner = Me(new { Chips = 25000, BestHandInfo = new { CardValues = new[] { new[] { 12 }, new[] { 1, 2, 3, 40 } }, Name = 5 }, Result = new { Refund = 10000, Revenue = 5000 } });
            // The loser's revealed cards 30 and 31 replace the hidden -1 pair, because Merge
            // replaces arrays.
            var loser = Other(new { Chips = 45000, Cards = Cards(30, 31), BestHandInfo = new { CardValues = new[] { new[] { 30 }, new[] { 1 } }, Name = 2 }, Result = new { Refund = 0, Revenue = -5000 } });
            world.Push(Hub, "ChangePhrase", 10, Session(6, new { CommunityCards = Cards(1, 2, 3, 40, 51), ListWinnerIDs = new[] { 1001 } }, winner, loser));
            world.Shows("PlayerManagers4/CardPlayer/PokerCard0/Image: [image CardSprites30]");
            world.Shows("PlayerManagers4/TxtLose: THUA");
            // The win label shows Refund 10000, not Revenue 5000.
            world.Shows("PlayerManagers0/TxtWin: THẮNG +10.000");
            world.Shows("PlayerManagers0/CardPlayer/PokerCard0/Border: [image Border]");
            world.Shows("ComCards3/Border: [image Border]");
            // Every PokerCard1 and ComCards4 border line is ruled out, because neither card 25 nor
            // 51 nor the loser's 31 is in a best hand.
            Assert.DoesNotContain(world.Screen, l => l.Contains("PokerCard1/Border") || l.Contains("ComCards4/Border"));
            // Chip counts come from each seat's Chips in the showdown session: 25000 and 45000.
            world.Shows("PlayerManagers0/TxtChip: 25.000");
            world.Shows("PlayerManagers4/TxtChip: 45.000");
        }

        [Fact]
        public void ShowsMyCards()
        {
            using var world = AtTable();
            world.Push(Hub, "PlayerJoinRoom", Other());
            // A turn that offers only action 7 brings up the flip-card button.
            world.Push(Hub, "StartActions", 15, Turn(1001, (7, 0, 0)), 15);
            // Shows returns the matching screen line, and the part before the colon is the path to
            // click.
            world.Click(world.Shows("ButtonManager/BtnFlipCard").Split(':')[0]);
            world.Until(() => world.Requests("FlipCards").Count == 1);
            // Another player's flip replaces that seat's hidden cards, so its second card shows
            // sprite 45.
            world.Push(Hub, "playerFlipCards", 1002, Cards(44, 45));
            world.Shows("PlayerManagers4/CardPlayer/PokerCard1/Image: [image CardSprites45]");
        }

        [Fact]
        public void BuysMoreChips()
        {
            using var world = AtTable();
            // After sitting with 20.000, the buy-more dialog allows 2.000 up to 200.000 − 20.000 =
            // 180.000.
            world.Click("Poker/BtnBuyChip");
            world.Shows("TxtMin: 2.000");
            world.Shows("TxtMax: 180.000");
            world.Click("BtnAgree");
            // The dialog closes when the purchase is sent, and the test waits for that before
            // reading the request.
            world.Until(() => !world.Screen.Any(l => l.Contains("BtnAgree")));
            Assert.Equal("[1000,2,2000,false]", Args(world, "BuyIn"));
            // UpdateChips sets the shown count to its second argument, 22000.
            world.Push(Hub, "UpdateChips", 1001, 22000, 2000);
            world.Shows("PlayerManagers0/TxtChip: 22.000");

            // A maximum that is no multiple of the stake stays the most the slider can pick.
            world.Push(Hub, "UpdateChips", 1001, 22300, 300);
            world.Shows("PlayerManagers0/TxtChip: 22.300");
            world.Click("Poker/BtnBuyChip");
            // The new maximum is 200.000 − 22.300 = 177.700, which is not a whole multiple of the
            // stake.
            world.Shows("TxtMax: 177.700");
            // A slider value just below 1 has to land on that maximum, not on the nearest lower
            // multiple.
            world.Set("BuyChip/Container/SdBuyChip", "0.9995");
            world.Shows("TxtChips: 177.700");
        }

        [Fact]
        public void LeavesTheTable()
        {
            using var world = AtTable();
            // Leaving goes through the option panel's back button, which sends LeaveGame.
            world.Click("BtnOption");
            world.Click("PanelOption/BtnBack");
            world.Until(() => world.Requests("LeaveGame").Count == 1);
            // The server confirms the registration with code 4, which shows the leave mark and a
            // notice; code 2 cancels it and removes the mark.
            world.Push(Hub, "PlayerRegisterLeave", 1001, 4);
            world.Shows("PlayerManagers0/TxtLeaveRoom: RỜI BÀN");
            world.Shows("Bạn đã đăng ký rời bàn, ấn quay lại để hủy");
            world.Push(Hub, "PlayerRegisterLeave", 1001, 2);
            world.Shows("Bạn đã hủy đăng ký rời bàn");
            Assert.DoesNotContain(world.Screen, l => l.Contains("TxtLeaveRoom"));
            // The own account's PlayerLeave closes the table and returns to the cash-room list, so
            // no line under Poker/ remains.
            world.Push(Hub, "PlayerLeave", 1001, new { c = 0 });
            world.Shows("PopupPokerLobby(Clone)/PokerRoomTemp/BtnRoom");
            Assert.DoesNotContain(world.Screen, l => l.StartsWith("Poker/"));
        }

        [Fact]
        public void OpensAPlayersProfile()
        {
            using var world = AtTable();
            world.Push(Hub, "PlayerJoinRoom", Other());
            // The avatar line is found on screen, and its path is taken from before the colon.
            world.Click(world.Shows("PlayerManagers4/BtnAvatar").Split(':')[0]);
            world.Shows("PokerProfileManager/TxtNickname: player02");
            world.Shows("PokerProfileManager/TxtDateCreate: Ngày tham gia: 15/01/2026");
            world.Shows("PokerProfileManager/TxtBiggestWin: 1.250.000");
            world.Shows("PokerProfileManager/TxtWinRate: 35%");
            // The profile is fetched with the other player's account id, and the last logged call
            // carrying that id must have gone to the profile path.
            Assert.Equal("/gameapi/api/common/GetGameProfile", (string)world.Log().Last(e => ((string)e["query"])?.Contains("accountID=1002") == true)["path"]);
        }

        /// <summary>The hub's listeners are registered three times on entry; each message shows once.</summary>
        [Fact]
        public void Chats()
        {
            // The registration the summary mentions happens on entry, before any chat event.
            using var world = AtTable();
            world.Push(Hub, "PlayerJoinRoom", Other());
            world.Click("Poker/BtnChat");
            world.Until(() => world.Requests("RegisterChat").Count == 1);
            // Chat registers under the session's unique id, not under the room number.
            Assert.Equal("[\"cash_7001\"]", Args(world, "RegisterChat"));
            world.Type("ChatManager/IfMessage", "xin chào");
            // Pressing Return in the input field sends the typed message.
            Player.Host.Key("Return");
            world.Until(() => world.Requests("SendMessage").Count == 1);
            Assert.Equal("[\"xin chào\",\"cash_7001\"]", Args(world, "SendMessage"));
            world.Click("Poker/BtnChat");
            world.Push(Chat, "receiveMessage", new { i = "cash_7001", a = 1002, n = "player02", c = "nhanh lên", v = 1 });
            world.Shows("PlayerManagers4/TxtChat: nhanh lên");
            // Exact equality with a single trailing newline proves that the message reached the
            // last-message line only once.
            Assert.Equal("Poker/ChatManager/TxtLastMessage: player02: nhanh lên\n", world.Shows("TxtLastMessage"));
            // A history push replaces the last-message line with the listed entry.
            world.Push(Chat, "listLastMessages", new object[] { new[] { new { i = "cash_7001", a = 1001, n = "tester01", c = "một", v = 1 } } });
            world.Shows("TxtLastMessage: tester01: một");
            world.Click("BtnFashMess");
            // The fast-chat panel needs an engine run before its entries respond to clicks.
            UnityEngine.EngineLoop.Run(0.1f);
            world.Click("PanelFastChat/MessageTemp(Clone)#4");
            world.Until(() => world.Requests("SendMessage").Count == 2);
            // A fast message sends its fixed text with the same chat id.
            Assert.Equal("[\"Sorry baby\",\"cash_7001\"]", Args(world, "SendMessage"));
        }

        [Fact]
        public void ShowsTheJackpot()
        {
            using var world = AtTable();
            // The table shows the jackpot total as soon as the player sits down.
            world.Shows("Poker/TxtJackpot: 152.300.000");
            // A jackpot win for the own account plays an effect that shows the prize.
            world.Push(Hub, "WinJackPot", new { Accounts = "1001", FamilyName = 9, prizeValue = 7500000 });
            world.Shows("WinJackpotEff/TxtPrizeJackpot: 7.500.000");
            // The effect removes itself, so the test allows up to seven seconds for it to go.
            world.Until(() => !world.Screen.Any(l => l.Contains("TxtPrizeJackpot")), 7);
            world.Click("Poker/BtnJackpot");
            world.Shows("JackpotPokerScrollView/ElementTemp(Clone)/TxtPrize: +75.000.000");
            // A history row shows card sprites, and index 4 here shows SpCards11.
            world.Shows("ElementTemp(Clone)/ImgCards4: [image SpCards11]");
        }

        [Fact]
        public void ShowsErrors()
        {
            using var world = AtTable();
            // A known code shows its own message, while an unknown code such as -123 falls back to
            // a generic text with the number.
            world.Push(Hub, "ErrorMessage", new { c = -30005 });
            world.Shows("FlashMessage/TxtMessage: Mệnh giá chip không hợp lệ");
            world.Push(Hub, "ErrorMessage", new { c = -123 });
            world.Shows("FlashMessage/TxtMessage: Lỗi: -123");
            // Code -20017 opens a popup instead of a flash message.
            world.Push(Hub, "ErrorMessage", new { c = -20017 });
            world.Shows("PopupCommand(Clone)/TxtContent: Tài khoản của bạn đang chơi trên thiết bị khác.");
            // Code -20000 also closes the table and returns to the cash-room list.
            world.Push(Hub, "ErrorMessage", new { c = -20000 });
            world.Shows("FlashMessage/TxtMessage: Người chơi không tồn tại");
            world.Shows("PopupPokerLobby(Clone)/PokerRoomTemp/BtnRoom");
        }

        [Fact]
        public void LosesTheConnection()
        {
            using var world = AtTable();
            world.Push(Hub, "Disconnect", -20017);
            world.Shows("PopupCommand(Clone)/TxtContent: Tài khoản của bạn đang chơi trên thiết bị khác.");
            // A drop that the client can reconnect from shows a flash message and the loading
            // overlay, and both go once it is back.
            world.Drop(Hub, 1);
            world.Shows("FlashMessage/TxtMessage: Kết nối mạng có vấn đề, đang thử kết nối lại");
            Assert.True(Loading());
            world.Until(() => !Loading(), 5);
            Assert.DoesNotContain(world.Screen, l => l.Contains("FlashMessage"));
            // With reconnecting refused, a popup appears, and its button leads back to the
            // cash-room list.
            world.Drop(Hub, 0, reconnect: false);
            world.Shows("PopupCommand(Clone)/TxtContent: Không thể kết nối tới server, xin kiểm tra lại mạng của bạn");
            world.Click("BtnCommand");
            world.Shows("PopupPokerLobby(Clone)/PokerRoomTemp/BtnRoom");
        }

        [Fact]
        public void ShowsTheDailyTourRanking()
        {
            using var world = AtTable();
            world.Click("Poker/BtnDailyRank");
            world.Shows("DailyRankManager/TxtRankJackpot: 5.000.000");
            world.Shows("RankScrollView/ElementTemp(Clone)/TxtNickname: player02");
            // The countdown must start with a non-zero hour digit, which shows that a running
            // tour's end time is counted down.
            Assert.Matches(@"TxtTime: [1-9]\d*:\d\d:\d\d$", world.Shows("DailyRankManager/TxtTime"));
            // The ranking query uses the running tour's id 501.
            Assert.Contains(world.Log(), e => (string)e["query"] == "?TourId=501&accountID=0");
            world.Click("DailyRankManager/TgHistory");
            world.Shows("TourCashHistoryScrollView/ElementTemp(Clone)/TxtId: #501");
            world.Click("TourCashHistoryScrollView/ElementTemp(Clone)/BtnDetail");
            world.Shows("ElementTemp(Clone)/TxtTourId: TOUR #501");
            world.Shows("ElementTemp(Clone)/TxtStatus: Đang diễn ra");
        }

        #endregion

        #region Rules

        /// <summary>With no tour running the panel still opens: no countdown, the first tour's pool.</summary>
        [Fact]
        public void DailyTourRankingOpensWithNoTourRunning()
        {
            using var world = AtTable();
            // The single answered tour has already ended, so no tour is running.
            world.Answer("GET /gameapi/api/Poker/GetCashGameTour", new[] { new { TourID = 400, BeginTime = "2025-01-01T00:00:00", EndTime = "2025-01-02T00:00:00", PrizePool = 3000000 } });
            world.Click("Poker/BtnDailyRank");
            world.Shows("DailyRankManager/TxtRankJackpot: 3.000.000");
            world.Shows("DailyRankManager/TxtTime: 00:00:00");
            // With no running tour the ranking is requested for tour id 0, while the shown pool
            // comes from the first listed tour.
            Assert.Contains(world.Log(), e => (string)e["query"] == "?TourId=0&accountID=0");
        }

        /// <summary>A hub that cannot be reached: the error reaches the player and no table opens.</summary>
        [Fact]
        public void AnUnreachableTableShowsTheError()
        {
            // With enter false the helper stops at the room list, so the drop can be set before
            // the room is clicked.
            using var world = AtTable(enter: false);
            world.Drop(Hub, 30);
            world.Click("PokerRoomTemp/BtnRoom");
            // The failed connection's exception text reaches a flash popup, and the loading
            // overlay must be gone afterwards.
            world.Shows("PopupFlashMessage(Clone)/TxtMessage: Response status code does not indicate success: 503");
            Assert.False(Loading());
            Assert.DoesNotContain(world.Screen, l => l.StartsWith("Poker/"));
        }

        /// <summary>Opening the chat while its link is down sends nothing and does not throw.</summary>
        [Fact]
        public void ChatOpensWhileItsLinkIsDown()
        {
            using var world = AtTable();
            // Only the chat connection is cut, and the table stays open.
            world.Drop(Chat, 30);
            world.Click("Poker/BtnChat");
            world.Shows("ChatManager/BtnFashMess");
            // The panel still opens, but no registration is sent while the link is down.
            Assert.Empty(world.Requests("RegisterChat"));
        }

        #endregion

        #region Helpers

        /// <summary>Logs in and opens the cash-room list; then enters the first room and, unless
        /// told not to, sits down with the least buy-in.</summary>
        private static World AtTable(bool enter = true, bool sit = true)
        {
            // Each step waits for the screen line it needs before clicking, because screens load
            // asynchronously.
            var world = new World().LogIn();
            world.Shows("GameTexas");
            world.Click("GameTexas");
            world.Shows("PokerRoomTemp/BtnRoom");
            if (!enter) return world;
            world.Click("PokerRoomTemp/BtnRoom");
            if (!sit) return world;
            world.Shows("BtnAgree");
            world.Click("BtnAgree");
            // Sitting with the dialog's opening amount gives the 20.000 that the other tests start
            // from.
            world.Shows("PlayerManagers0/TxtChip: 20.000");
            return world;
        }

        /// <summary>Whether the loading overlay is up (it shows no text).</summary>
        private static bool Loading()
        {
            // Find can throw ArgumentException as well as return null, and both count as no
            // overlay.
            try { return Player.Host.Find<UnityEngine.Transform>("PopupLoading(Clone)") != null; }
            catch (System.ArgumentException) { return false; }
        }

        /// <summary>
        /// This reads the most recent request for the method and returns its arguments as compact
        /// JSON, the form every assertion compares against.
        /// </summary>
        internal static string Args(World world, string method) => world.Requests(method).Last()["args"].ToString(Newtonsoft.Json.Formatting.None);

        /// <summary>
        /// Each card becomes an object holding its OrdinalValue, and -1 stands for a face-down
        /// card.
        /// </summary>
        internal static object[] Cards(params int[] values) => values.Select(v => (object)new { OrdinalValue = v }).ToArray();

        /// <summary>The own seat (position 0) in a hand, dealt 12 and 25, with 20.000 chips.</summary>
        private static JObject Me(object more = null) => Seat(1001, "tester01", 0, 20000, Cards(12, 25), more);

        /// <summary>Another player at position 2 (slot 4 seen from position 0), cards not shown.</summary>
        private static JObject Other(object more = null) => Seat(1002, "player02", 2, 50000, Cards(-1, -1), more);

        /// <summary>
        /// This builds one seat with its account, a fixed status and an empty AutoList, then
        /// applies the overrides.
        /// </summary>
        private static JObject Seat(long id, string nickname, int position, long chips, object[] cards, object more)
        {
            var account = new { AccountID = id, Nickname = nickname, Avatar = "1", Level = 2, CoinBalance = 500000, CreatedTime = "2026-01-15T10:00:00" };
            var seat = JObject.FromObject(new { AccountId = id, Account = account, PlayerStatus = 2, Position = position, ConnectionStatus = 1, Chips = chips, Cards = cards, AutoList = new object[0] });
            return Merge(seat, more);
        }

        /// <summary>The table in the given phrase (2 PreFlop ... 6 Showdown), the own seat the dealer.</summary>
        private static JObject Session(int phrase, object more, params JObject[] players)
        {
            // Dealer 1001 and the stakes 1000/2000 are the defaults, and tests override only the
            // phrase, cards, pot or winners.
            var session = JObject.FromObject(new { Name = "101", MinBet = 1000, BigBlind = 2000, GameSessionID = 7002, UniqueSessionID = "cash_7001", Phrase = phrase, Dealer = 1001, CommunityCards = new object[0], ListWinnerIDs = new long[0], Players = players });
            return Merge(session, more);
        }

        private static JObject Merge(JObject into, object more)
        {
            // Replace makes an override array take the place of the default. Without it, Cards(30,
            // 31) merged into Cards(-1, -1) would not yield just the two revealed cards.
            if (more != null) into.Merge(JObject.FromObject(more), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            return into;
        }

        /// <summary>The actions a turn offers to the account: (action, min, max).</summary>
        private static object Turn(long account, params (int action, long min, long max)[] actions)
            => new { Account = account, Actions = actions.Select(a => new { Action = a.action, Min = a.min, Max = a.max }) };

        #endregion
    }
}
