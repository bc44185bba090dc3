/*
 * Drives the tournament table end to end through World: each test starts from
 * TournamentLobbyTests.TourLobby, or from AtTable or Waiting, which build on it. It then pushes
 * hub events by name with their arguments and checks screen lines and logged requests. Waiting
 * depends on WithAWaitingTour, which depends on TourLobby, so each fixture adds one step to the
 * last. Seat, Me, Other, Session, Merge, Turn and Ranks build the JSON payloads, with later
 * objects overlaying earlier ones. Args comes from CashTableTests through the static import.
 */
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using static Tests.CashTableTests;

namespace Tests
{
    /// <summary>
    /// The tournament table: from the tournament list into a waiting or a running table over
    /// PokerTourHub, every table job driven by clicks and the server's events, and table chat.
    /// </summary>
    public class TournamentTableTests
    {
        /// <summary>
        /// The hub of the running tournament 104 that AtTable joins; the waiting tournament 102
        /// uses "/s2/GameHub" and the rebuy into 103 uses "/s3/GameHub".
        /// </summary>
        private const string Hub = "/s4/GameHub";
        /// <summary>
        /// The chat hub; Chats pushes receiveMessage on it for both the world channel and a table
        /// channel.
        /// </summary>
        private const string Chat = "/chat/chatHub";

        #region Jobs

        /// <summary>
        /// Joining 102's waiting table sends one PlayNow to its own hub and shows the empty
        /// placeholder seats until a JoinRoom arrives on that hub.
        /// </summary>
        [Fact]
        public void WaitsForTheTourToStart()
        {
            using var world = Waiting();
            var playNow = world.Requests("PlayNow").Single();
            // Hub and arguments are joined with Formatting.None, so the expected text is exactly
            // "/s2/GameHub[102]".
            Assert.Equal("/s2/GameHub[102]", (string)playNow["hub"] + playNow["args"].ToString(Formatting.None));
            world.Shows("TourPoker/TxtBetValue: 100.000$");
            world.Shows("PlayerManagers5/TxtName: Người chơi");
            Assert.DoesNotContain(world.Screen, l => l.Contains("TxtDisconnected"));
            // The session is overlaid with TournamentID 102 and RoomID 2 so that it belongs to the
            // waiting tournament, not to 104, the Session default.
            world.Push("/s2/GameHub", "JoinRoom", Session(0, new { TournamentID = 102, RoomID = 2 }, Me(), Other()));
            world.Shows("FlashMessage/TxtMessage: CHỜ VÁN MỚI");
            world.Shows("PlayerManagers4/TxtName: river02");
            // Once the real seats arrive, no placeholder name is left on any seat.
            Assert.DoesNotContain(world.Screen, l => l.Contains("Người chơi"));
        }

        /// <summary>A rebuy registers again and enters the running tournament like a join.</summary>
        [Fact]
        public void RebuysIntoARunningTour()
        {
            using var world = TournamentLobbyTests.TourLobby();
            world.Click("GridRoomTemp/BtnRebuy");
            world.Shows("TourPoker/PlayerManagers0/TxtName: tester01");
            // The rebuy first registers on 103's route, then plays on 103's own hub.
            Assert.Equal("103", (string)world.Requests("/s3/api/Game/Register").Single()["form"]["TournamentID"]);
            Assert.Equal("/s3/GameHub", (string)world.Requests("PlayNow").Single()["hub"]);
            Assert.Equal("[103]", Args(world, "PlayNow"));
            world.Shows("TourPoker/TxtBetValue: 200.000$");
            world.Shows("PlayerManagers0/TxtRank: #3");
            // Some logged request carries both the tournament and the table's unique session id,
            // tour_5001 from Session.
            Assert.Contains(world.Log(), e => (string)e["query"] == "?TournamentID=103&tableId=tour_5001");
            world.Shows("TourPoker/TxtJackpot: 48.750.000");
            // Own position is 2 here. The slots these tests expect fit (own position − seat
            // position) mod 6: river02 at 0 gives slot 2 and flop03 at 4 gives slot 4, while own
            // seat stays slot 0.
            world.Push("/s3/GameHub", "JoinRoom", Session(0, null, Me(new { Position = 2 }), Other(new { Position = 0 }), Seat(1003, "flop03", 4)));
            world.Shows("PlayerManagers2/TxtName: river02");
            world.Shows("PlayerManagers2/TxtRank: #2");
            world.Shows("PlayerManagers4/TxtName: flop03");
            world.Shows("PlayerManagers0/TxtName: tester01");
        }

        /// <summary>
        /// Walks one hand from the dealer draw through preflop blinds to the flop, then moves the
        /// dealer button.
        /// </summary>
        [Fact]
        public void ChoosesTheDealerAndDealsTheStreets()
        {
            using var world = AtTable();
            // RemainTime 240 is shown as "Time: 4 min", that is 240 / 60.
            world.Push(Hub, "TourInfo", new { CurrentAccounts = 9, TotalPlayer = 12, Level = new { LevelID = 3, SmallBlind = 200, BigBlind = 400, Ante = 50 }, RemainTime = 240 });
            world.Shows("Background/TxtInfo2: Người chơi còn lại: 9/12");
            world.Shows("Background/TxtInfo3: Blinds: 200/400 Ante: 50");
            world.Shows("Background/TxtInfo4: Level: 3 Time: 4 min");
            world.Push(Hub, "ChangePhrase", 10, Session(0, null, Me(), Other()));
            // In phrase 1 each player's single card is the dealer draw: river02's 40 is shown on
            // slot 4's CardDealer, and the Dealer mark follows Dealer 1002.
            world.Push(Hub, "Division", 5, Session(1, new { Dealer = 1002 }, Me(new { Cards = Cards(51) }), Other(new { Cards = Cards(40) })));
            world.Shows("PlayerManagers4/CardDealer/Image: [image CardSprites40]");
            world.Shows("PlayerManagers4/ObjDealer: [image Dealer]");
            // In preflop own cards 12 and 25 from Me are face up, while river02 keeps Seat's
            // default -1 cards and shows card backs.
            world.Push(Hub, "ChangePhrase", 10, Session(2, new { Dealer = 1002 }, Me(), Other()));
            world.Shows("PlayerManagers0/CardPlayer/PokerCard1/Image: [image CardSprites25]");
            world.Shows("PlayerManagers4/CardPlayer/CardHide0: [image CardHideSprite]");
            world.Push(Hub, "TaxAnt", (object)new[] { new { AccountID = 1001, Chips = 50 }, new { AccountID = 1002, Chips = 50 } });
            world.Push(Hub, "PlayerBlind", (object)new[] { new { AccountID = 1001, Chips = 100 }, new { AccountID = 1002, Chips = 200 } });
            // Own chips are 10000 − 50 ante − 100 blind = 9850; river02's are 10000 − 50 − 200 =
            // 9750.
            world.Shows("PlayerManagers0/TxtChip: 9.850");
            world.Shows("PlayerManagers4/TxtChip: 9.750");
            // The pot shows 300, the two blinds 100 + 200.
            world.Shows("ChipPot/TxtChip: 300");
            world.Push(Hub, "ChangePhrase", 10, Session(3, new { Dealer = 1002, CommunityCards = Cards(1, 2, 3) }, Me(), Other()));
            world.Shows("ComCards2/Image: [image CardSprites3]");
            // ChangeDealer from 1002 to 1001 moves the Dealer mark to own slot 0.
            world.Push(Hub, "ChangeDealer", 1002, 1001);
            world.Shows("PlayerManagers0/ObjDealer: [image Dealer]");
        }

        /// <summary>
        /// Clicks each offered action button, then checks the Bet requests, auto actions and a
        /// refund.
        /// </summary>
        [Fact]
        public void Acts()
        {
            using var world = AtTable();
            // Each tuple is (action, min, max); action 6 with max 9800 is the one the test expects
            // to be sent as all-in.
            world.Push(Hub, "StartActions", 15, Turn((1, 0, 0), (2, 200, 9800), (5, 0, 0), (6, 9800, 0)));
            world.Shows("PanelButton/BtnBet");
            // Check, Fold and All-in send at once; Bet only opens the betting panel, which needs a
            // loop step before BtnAdd exists.
            foreach (var button in new[] { "BtnCheck", "BtnFold", "BtnAllin", "BtnBet" }) world.Click(button);
            UnityEngine.EngineLoop.Run(0.1f);
            world.Click("BettingManager/BtnAdd");
            world.Shows("BettingManager/TxtBetValue1: 400");
            world.Click("BettingManager/BtnConfirm");
            world.Until(() => world.Requests("Bet").Count == 4);
            // Bet arguments are [amount, action, tournament]: check and fold send 0, all-in sends
            // its max 9800, and the bet sends 400 after one press of BtnAdd from the minimum of
            // 200.
            Assert.Equal(new[] { "[0,1,104]", "[0,5,104]", "[9800,6,104]", "[400,2,104]" }, world.Requests("Bet").Select(b => b["args"].ToString(Formatting.None)));
            // Auto = 3 shows TgCheck as on, and the entry with Valid false gives no TgCall on
            // screen.
            var autos = new[] { new { Action = 3, Valid = true, Value = 0 }, new { Action = 2, Valid = false, Value = 200 }, new { Action = 4, Valid = true, Value = 0 } };
            world.Push(Hub, "ChangePhrase", 10, Session(2, null, Me(new { AutoList = autos, Auto = 3 })));
            world.Shows("PanelAuto/TgCheck: [x]");
            Assert.DoesNotContain(world.Screen, l => l.Contains("TgCall"));
            world.Click("TgCheck");
            // The test waits for a second RegisterAuto and expects the arguments [104,0] after
            // TgCheck is clicked off.
            world.Until(() => world.Requests("RegisterAuto").Count == 2);
            Assert.Equal("[104,0]", Args(world, "RegisterAuto"));
            // The last argument, 9800, is what own slot shows as chips after the call of 200.
            world.Push(Hub, "FinishActions", 1001, new { Action = 3, Amount = 200, BetInRound = 200 }, 300, Me(), 9800);
            world.Shows("PlayerManagers0/TxtAction: THEO");
            world.Shows("PlayerManagers0/TxtChip: 9.800");
            // A refund of 100 raises chips to 9900 and leaves 100 of the 200 bet in front of the
            // seat.
            world.Push(Hub, "refund", 1001, 100, 9900, 300);
            world.Shows("PlayerManagers0/TxtChip: 9.900");
            world.Shows("PlayerManagers0/ChipBet/TxtChip: 100");
        }

        /// <summary>
        /// Covers players joining, disconnecting and leaving, own card flip, a shown hand, the
        /// jackpot effect and being moved to another table.
        /// </summary>
        [Fact]
        public void ShowsCardsJackpotAndPlayersComingAndGoing()
        {
            using var world = AtTable();
            world.Push(Hub, "PlayerJoinRoom", Other(), Session(0, null, Me(), Other()));
            world.Shows("PlayerManagers4/TxtName: river02");
            world.Push(Hub, "UpdateConnectionStatus", new { Id = 1002, Status = 0 });
            world.Push(Hub, "PlayerRegisterLeave", 1002);
            world.Shows("PlayerManagers4/TxtDisconnected: MẤT KẾT NỐI");
            world.Shows("PlayerManagers4/TxtLeaveRoom: RỜI BÀN");
            world.Push(Hub, "StartActions", 15, Turn((7, 0, 0)));
            // Shows returns the matching screen line, so the part before ':' is the path to click.
            world.Click(world.Shows("ButtonManager/BtnFlipCard").Split(':')[0]);
            world.Until(() => world.Requests("FlipCards").Count == 1);
            Assert.Equal("[104]", Args(world, "FlipCards"));
            world.Push(Hub, "playerFlipCards", 1002, Cards(44, 45));
            world.Shows("PlayerManagers4/CardPlayer/PokerCard1/Image: [image CardSprites45]");
            world.Push(Hub, "WinJackPot", new { Accounts = "1001", FamilyName = 9, prizeValue = 7500000 });
            world.Shows("WinJackpotEff/TxtPrizeJackpot: 7.500.000");
            world.Push(Hub, "PlayerJoinAnotherTable", 1002);
            // Another player moved away frees slot 4; the same event for own account instead shows
            // the moved-table message.
            world.Until(() => !world.Screen.Any(l => l.Contains("PlayerManagers4")));
            world.Push(Hub, "PlayerJoinAnotherTable", 1001);
            world.Shows("FlashMessage/TxtMessage: Bạn đã được chuyển sang bàn khác");
            // flop03 at position 4 lands in slot 2 seen from own position 0.
            world.Push(Hub, "PlayerJoinRoom", Seat(1003, "flop03", 4), Session(0, null));
            world.Shows("PlayerManagers2/TxtName: flop03");
            world.Push(Hub, "PlayerLeave", 1003);
            world.Until(() => !world.Screen.Any(l => l.Contains("PlayerManagers2")));
            world.Push(Hub, "PlayerLeave", 1001);
            // Own PlayerLeave opens the leave panel, and confirming it returns to the tournament
            // list.
            world.Click(world.Shows("PanelLeaveGame/BtnConfirm").Split(':')[0]);
            world.Shows("PopupListTour(Clone)/GridRoomTemp/BtnRebuy");
        }

        /// <summary>
        /// Opens the in-table info with its three tabs, then checks the total chips after the
        /// answer changes.
        /// </summary>
        [Fact]
        public void ShowsTheTourInfo()
        {
            using var world = AtTable();
            world.Click("BtnRoomInfo");
            world.Shows("TourInfo/TxtSession: TOUR #101");
            world.Shows("TourInfo/TxtCurBlind: 100/200");
            world.Shows("TourInfo/TxtMaxChip: 21.000");
            // The info is asked once, for the table's tournament 104 rather than the listed 101.
            Assert.Equal("?TournamentID=104", (string)world.Requests("/gameapi/api/PokerTour/GetTournamentInfo").Single()["query"]);
            world.Click("TourInfo/TgPlayer");
            world.Shows("PanelPlayer/TourPlayerScrollView/ElementTemp(Clone)/TxtPlayer: flop03");
            world.Click("TourInfo/TgPrize");
            world.Shows("PanelPrize/TourPrizeScrollView/ElementTemp(Clone)/TxtPrize: 150.000");
            world.Until(() => world.Requests("/gameapi/api/PokerTour/GetTableData").Count == 1);
            // The table tab is opened only after GetTableData is logged and the loop has run, so
            // its list is filled when shown.
            UnityEngine.EngineLoop.Run(0.2f);
            world.Click("TourInfo/TgTable");
            world.Shows("PanelTable/TourTableScrollView/ElementTemp(Clone)/TxtTable: 5001");
            Assert.DoesNotContain(world.Screen, l => l.Contains("TourPrizeScrollView") || l.Contains("TourPlayerScrollView"));

            // The total is the tournament's own starting stack times its entries.
            var info = TournamentLobbyTests.Answered(world, "/gameapi/api/PokerTour/GetTournamentInfo");
            info["TourInfo"]["Chips"] = 20000;
            world.Answer("GET /gameapi/api/PokerTour/GetTournamentInfo", info);
            world.Click("TourInfo/BtnClose");
            world.Click("BtnRoomInfo");
            // 500.000 from a stack of 20000 means the answer holds 25 entries: 20000 × 25 =
            // 500000.
            world.Shows("TourInfo/TxtTotalChip: 500.000");
        }

        /// <summary>
        /// Reverses the top-player rows before a phrase change asks for them, then checks the
        /// ranking list and a player's profile.
        /// </summary>
        [Fact]
        public void RanksThePlayersAndOpensAProfile()
        {
            using var world = AtTable();
            var top = TournamentLobbyTests.Answered(world, "/gameapi/api/PokerTour/GetTopPlayer");
            top["Data"] = new JArray(top["Data"].Reverse());
            world.Answer("GET /gameapi/api/PokerTour/GetTopPlayer", top);
            world.Push(Hub, "ChangePhrase", 10, Session(0, null, Me(), Other()));
            world.Until(() => Ranked(world).Length == 3);
            Assert.Equal(new[] { "flop03", "river02", "tester01" }, Ranked(world));
            // The in-game ranking is asked for with ingame=True and a page of 6.
            Assert.Contains(world.Log(), e => (string)e["query"] == "?TournamentID=104&ingame=True&Page=1&PageSize=6");
            world.Click("PlayerManagers4/BtnAvatar");
            world.Shows("ProfileManager/TxtNickname: river02");
            world.Shows("ProfileManager/TxtBiggestWin: 1.250.000");
            world.Shows("ProfileManager/TxtWinRate: 35%");
            // The profile is asked for by the clicked seat's account, 1002.
            Assert.Contains(world.Log(), e => (string)e["query"] == "?accountID=1002");
        }

        [Fact]
        public void EndsTheTour()
        {
            using var world = AtTable();
            // Ranks(4) puts own account last of four, so the plain end panel shows 4/4.
            world.Push(Hub, "TourFinished", (object)Ranks(4));
            world.Shows("PanelEndGame/TxtTouridEndGame: KẾT THÚC GIẢI ĐẤU (#104)");
            world.Shows("PanelEndGame/TxtPosition: 4/4");
            world.Push(Hub, "TourFinished", (object)Ranks(2));
            world.Shows("PanelEndGameTop3/TxtTourId: (#104)");
            var top3 = world.Screen.Where(l => l.Contains("PanelEndGameTop3/") && !l.Contains("TxtTourId") && !l.Contains("BtnBack")).Select(l => l.Split("Top3/")[1]);
            // Ranks(2) gives flop03 rank 1, tester01 rank 2 and river02 rank 3, so panels 0, 1 and
            // 2 hold ranks 1 to 3 with prizes 80000/2, 80000/4 and 80000/8.
            Assert.Equal(new[] { "ImgAvtTop30: [image 3]", "ImgAvtTop31: [image 1]", "ImgAvtTop32: [image 2]", "TxtUsernameTop30: flop03", "TxtUsernameTop31: tester01",
                "TxtUsernameTop32: river02", "TxtPrizeTop30: 40.000", "TxtPrizeTop31: 20.000", "TxtPrizeTop32: 10.000" }, top3);
            world.Click("PanelEndGameTop3/BtnBack");
            world.Shows("PopupListTour(Clone)/GridRoomTemp/BtnRebuy");
        }

        [Fact]
        public void LeavesForTheTourList()
        {
            using var world = AtTable();
            // The chat link must be open first, or no UnregisterChat would be sent to check.
            ChatLinkOpen(world);
            world.Click("BtnOption");
            world.Click("PanelOption/BtnBack");
            world.Shows("PopupListTour(Clone)/GridRoomTemp/BtnRebuy");
            world.Until(() => world.Requests("UnregisterChat").Any());
            // Leaving unregisters the table's chat channel, the session's UniqueSessionID.
            Assert.Equal("[\"tour_5001\"]", Args(world, "UnregisterChat"));
            Assert.DoesNotContain(world.Screen, l => l.StartsWith("TourPoker"));
        }

        /// <summary>Confirming the quit leaves the tournament on its hub and goes back to the list.
        /// BtnStand, which opens the panel, is disabled by the table's own Start, so the test opens it
        /// as that button would.</summary>
        [Fact]
        public void QuitsTheTour()
        {
            using var world = AtTable();
            Assets.Scripts.Managers.PokerTournament.PopupTourPokerManager.Instance.ShowPopupQuitGame();
            world.Click("PanelQuitGame/BtnConfirm");
            world.Shows("PopupListTour(Clone)/GridRoomTemp/BtnRebuy");
            world.Until(() => world.Requests("RegisterLeave").Any());
            // The leave carries the tournament id 104, sent on the tournament hub.
            Assert.Equal("[104]", Args(world, "RegisterLeave"));
        }

        [Fact]
        public void ShowsErrors()
        {
            using var world = AtTable();
            // Each error code maps to its own display: -51 a flash message, -22009 the final-table
            // effect, a Disconnect of -20017 a command popup, and -22005 a popup whose button
            // returns to the list.
            world.Push(Hub, "ErrorMessage", new { c = -51 });
            world.Shows("PopupFlashMessage(Clone)/TxtMessage: Tài khoản không đủ số dư");
            world.Push(Hub, "ErrorMessage", new { c = -22009 });
            world.Shows("TourPoker/TableFinalEff: [image TableFinal]");
            world.Push(Hub, "Disconnect", -20017);
            world.Shows("PopupCommand(Clone)/TxtContent: Tài khoản của bạn đang chơi trên thiết bị khác.");
            world.Push(Hub, "ErrorMessage", new { c = -22005 });
            world.Shows("PopupCommand(Clone)/TxtContent: Giải đấu bị hủy vì không đủ người chơi");
            world.Click("BtnCommand");
            world.Shows("PopupListTour(Clone)/GridRoomTemp/BtnRebuy");
        }

        /// <summary>The waiting table has no channel yet: the world channel, with no seat bubble; the
        /// real table's channel after JoinRoom.</summary>
        [Fact]
        public void Chats()
        {
            using var world = Waiting();
            ChatLinkOpen(world);
            world.Click("TourPoker/BtnChat");
            world.Type("ChatManager/IfMessage", "chào cả nhà");
            Player.Host.Key("Return");
            world.Until(() => world.Requests("SendMessage").Count == 1);
            // Before JoinRoom the waiting table registers and sends on the world channel.
            Assert.Equal("[\"tournament_room_world\"]", Args(world, "RegisterChat"));
            Assert.Equal("[\"chào cả nhà\",\"tournament_room_world\"]", Args(world, "SendMessage"));
            // JoinRoom's UniqueSessionID tour_5002 becomes the channel for the next message.
            world.Push("/s2/GameHub", "JoinRoom", Session(0, new { TournamentID = 102, UniqueSessionID = "tour_5002" }, Me(), Other()));
            world.Shows("PlayerManagers4/TxtName: river02");
            world.Click("TourPoker/BtnChat");
            world.Type("ChatManager/IfMessage", "xin chào");
            Player.Host.Key("Return");
            world.Until(() => world.Requests("SendMessage").Count == 2);
            Assert.Equal("[\"xin chào\",\"tour_5002\"]", Args(world, "SendMessage"));
            // This click closes the chat panel again, so the last-messages box is on screen for
            // the check.
            world.Click("TourPoker/BtnChat");
            world.Push(Chat, "receiveMessage", new { i = "tournament_room_world", a = 1002, n = "river02", c = "thế giới", v = 1 });
            world.Push(Chat, "receiveMessage", new { i = "tour_5002", a = 1002, n = "river02", c = "nhanh lên", v = 1 });
            // Only the table channel's message appears as a seat bubble, while the box lists both
            // messages in arrival order.
            world.Shows("PlayerManagers4/TxtChat: nhanh lên");
            Assert.Equal("TourPoker/ChatManager/TxtLastMessage: river02: thế giới\nriver02: nhanh lên\n", world.Shows("TxtLastMessage"));
        }

        #endregion

        #region Rules

        /// <summary>The waiting room's handler must not fire again when another tournament's hub opens.</summary>
        [Fact]
        public void EnteringAnotherTourAfterAWaitingRoomPlaysTheNewOne()
        {
            using var world = Waiting();
            world.Click("BtnOption");
            world.Click("PanelOption/BtnBack");
            // The "#1" suffix picks the first of the two join buttons, 104's, as WithAWaitingTour
            // orders them.
            world.Click(world.Shows("GridRoomTemp(Clone)/BtnJoinTable").Split(':')[0] + "#1");
            world.Shows("TourPoker/TxtBetValue: 10.000$");
            // Each tournament gets exactly one PlayNow on its own hub; a second 102 entry would
            // mean the old handler fired again.
            Assert.Equal(new[] { "/s2/GameHub[102]", "/s4/GameHub[104]" }, world.Requests("PlayNow").Select(p => (string)p["hub"] + p["args"].ToString(Formatting.None)));
        }

        /// <summary>A join whose hub could not be reached leaves no handler behind: the next join plays
        /// only its own tournament.</summary>
        [Fact]
        public void AFailedWaitingJoinDoesNotFireAtTheNextJoin()
        {
            using var world = WithAWaitingTour();
            // 102's hub is made unreachable, so its join fails with the 503 shown below.
            world.Drop("/s2/GameHub", 30);
            world.Click("GridRoomTemp(Clone)/BtnJoinTable#2");
            world.Shows("PopupFlashMessage(Clone)/TxtMessage: Response status code does not indicate success: 503");
            world.Click("GridRoomTemp(Clone)/BtnJoinTable#1");
            world.Shows("TourPoker/TxtBetValue: 10.000$");
            // Only 104's PlayNow is logged, because the failed 102 join never reached its hub.
            Assert.Equal("/s4/GameHub[104]", string.Concat(world.Requests("PlayNow").Select(p => (string)p["hub"] + p["args"].ToString(Formatting.None))));
        }

        /// <summary>The final-table code while the hub is open but no table is on screen shows nothing.</summary>
        [Fact]
        public void TheFinalTableCodeWaitsForATable()
        {
            using var world = TournamentLobbyTests.TourLobby();
            // PlayNow answered with an empty array leaves the hub open with no table on screen.
            world.Answer(Hub + " PlayNow", new object[0]);
            world.Click("GridRoomTemp(Clone)/BtnJoinTable");
            world.Until(() => world.Requests("PlayNow").Any());
            world.Push(Hub, "ErrorMessage", new { c = -22009 });
            // The -51 flash gives a visible result to wait on after the -22009 push, which must
            // show nothing.
            world.Push(Hub, "ErrorMessage", new { c = -51 });
            world.Shows("PopupFlashMessage(Clone)/TxtMessage: Tài khoản không đủ số dư");
            Assert.DoesNotContain(world.Screen, l => l.StartsWith("TourPoker"));
        }

        /// <summary>A JoinRoom whose session lists no players yet seats the player alone.</summary>
        [Fact]
        public void AJoinWithoutPlayersSeatsThePlayerAlone()
        {
            using var world = AtTable();
            world.Push(Hub, "PlayerJoinRoom", Other(), Session(0, null, Me(), Other()));
            world.Shows("PlayerManagers4/TxtName: river02");
            var session = Session(0, null);
            // A null Players list, not an empty one, is what this session sends.
            session["Players"] = null;
            world.Push(Hub, "JoinRoom", session);
            // The JoinRoom clears river02's seat and leaves only own slot 0.
            world.Until(() => !world.Screen.Any(l => l.Contains("PlayerManagers4")));
            world.Shows("PlayerManagers0/TxtName: tester01");
        }

        /// <summary>A minimum that is no multiple of the bet step stays the bet at the slider's start.</summary>
        [Fact]
        public void TheMinimumBetStaysChoosable()
        {
            using var world = AtTable();
            // The minimum of 300 is the bet's start; one BtnAdd reaches 600 and BtnMin goes back
            // to 300.
            world.Push(Hub, "StartActions", 15, Turn((2, 300, 9800)));
            world.Click(world.Shows("PanelButton/BtnBet").Split(':')[0]);
            UnityEngine.EngineLoop.Run(0.1f);
            world.Click("BettingManager/BtnAdd");
            world.Shows("BettingManager/TxtBetValue1: 600");
            world.Click("BettingManager/BtnMin");
            world.Shows("BettingManager/TxtBetValue1: 300");
            // At the minimum the decrease button is disabled.
            Assert.Contains(world.Screen, l => l.EndsWith("BettingManager/BtnSub: (button, disabled)"));
        }

        /// <summary>BHub keeps one handler per event and argument count: both forms of StartActions stay.</summary>
        [Fact]
        public void StartActionsComesInTwoForms()
        {
            using var world = AtTable();
            // The three-argument form with action 3 shows a call of 200; the two-argument form
            // then shows check and no call button.
            world.Push(Hub, "StartActions", 15, Turn((3, 200, 0)), 9);
            world.Shows("PanelButton/TxtCall: 200");
            world.Push(Hub, "StartActions", 15, Turn((1, 0, 0)));
            world.Shows("PanelButton/BtnCheck");
            Assert.DoesNotContain(world.Screen, l => l.Contains("BtnCall"));
        }

        /// <summary>An unreachable tournament hub shows the error and opens no table; a table whose hub
        /// is lost for good offers the way back to the list.</summary>
        [Fact]
        public void LosesTheTourHub()
        {
            using var world = TournamentLobbyTests.TourLobby();
            // The hub is dropped for the first join, which fails with 503 and opens no table.
            world.Drop(Hub, 30);
            world.Click("GridRoomTemp(Clone)/BtnJoinTable");
            world.Shows("PopupFlashMessage(Clone)/TxtMessage: Response status code does not indicate success: 503");
            Assert.DoesNotContain(world.Screen, l => l.StartsWith("TourPoker"));
            // With the drop set to 0 the join succeeds; dropping again without reconnect gives the
            // network popup, whose button leads back to the list.
            world.Drop(Hub, 0);
            world.Click("GridRoomTemp(Clone)/BtnJoinTable");
            world.Shows("TourPoker/PlayerManagers0/TxtName: tester01");
            world.Drop(Hub, 0, reconnect: false);
            world.Shows("PopupCommand(Clone)/TxtContent: Không thể kết nối tới server, xin kiểm tra lại mạng của bạn");
            world.Click("BtnCommand");
            world.Shows("PopupListTour(Clone)/GridRoomTemp/BtnRebuy");
        }

        #endregion

        #region Helpers

        /// <summary>Logs in, opens the tournament list and joins the running tournament 104.</summary>
        private static World AtTable()
        {
            // Joins the first card's join button, 104, and waits for own seat in slot 0.
            var world = TournamentLobbyTests.TourLobby();
            world.Click("GridRoomTemp(Clone)/BtnJoinTable");
            world.Shows("TourPoker/PlayerManagers0/TxtName: tester01");
            return world;
        }

        /// <summary>The list again with the player in 102, ten minutes before its start: two join
        /// buttons, 104's first and 102's second.</summary>
        private static World WithAWaitingTour()
        {
            var world = TournamentLobbyTests.TourLobby();
            var list = JArray.Parse(new HttpClient().GetStringAsync(world.Base + "/gameapi/api/PokerTour/CurrentSession").Result);
            // The second listed tournament gets AccountStatus 3, which gives it a join button as
            // 102 here.
            list[1]["AccountStatus"] = 3;
            world.Answer("GET /gameapi/api/PokerTour/CurrentSession", list);
            // Going back and opening the list again makes the client ask for the changed list.
            world.Click("PopupListTour(Clone)/BtnBack");
            world.Click("GameTournament");
            // Waits until both join buttons, 104's and 102's, are on screen.
            world.Until(() => world.Screen.Count(l => l.EndsWith("/BtnJoinTable: (button)")) == 2);
            return world;
        }

        /// <summary>With 102's hub keeping its table for the start, joins 102's waiting table.</summary>
        private static World Waiting()
        {
            var world = WithAWaitingTour();
            // An empty PlayNow answer on 102's hub keeps the table waiting for the start.
            world.Answer("/s2/GameHub PlayNow", new object[0]);
            world.Click("GridRoomTemp(Clone)/BtnJoinTable#2");
            // The regex accepts 10:00 or 09:5x because the countdown may have ticked before the
            // screen is read.
            Assert.Matches("FlashMessage/TxtMessage: CHỜ GIẢI ĐẤU DIỄN RA: 00:(10:00|09:5)", world.Shows("CHỜ GIẢI ĐẤU"));
            return world;
        }

        /// <summary>The table's chat link opens with the table and sends nothing before it is open;
        /// the jackpot ticker, asked two seconds after the table opens, comes later.</summary>
        private static void ChatLinkOpen(World world) => world.Shows("TourPoker/TxtJackpot: ");

        /// <summary>
        /// The nicknames of the in-table ranking, top to bottom.
        /// </summary>
        private static string[] Ranked(World world)
            => world.Screen.Where(l => l.Contains("RankingScrollView/ElementTemp(Clone)/TxtPlayer")).Select(l => l.Split(": ")[1]).ToArray();

        /// <summary>The own seat (position 0), dealt 12 and 25, with 10.000 chips.</summary>
        private static JObject Me(object more = null) => Seat(1001, "tester01", 0, new { Cards = Cards(12, 25) }, more);

        /// <summary>river02 at position 2 (slot 4 seen from position 0).</summary>
        private static JObject Other(object more = null) => Seat(1002, "river02", 2, more);

        /// <summary>
        /// Builds one seat: the account carries the id and nickname, Cards(-1, -1) are face down,
        /// and chips start at 10000. Each object in more is then merged in order, so a later Cards
        /// replaces an earlier one.
        /// </summary>
        private static JObject Seat(long id, string nickname, int position, params object[] more)
        {
            var account = new { AccountID = id, Nickname = nickname, Avatar = "2", Level = 2, CreatedTime = "2026-01-15T10:00:00" };
            return Merge(JObject.FromObject(new { AccountId = id, Account = account, PlayerStatus = 2, Position = position, ConnectionStatus = 1, Chips = 10000, Cards = Cards(-1, -1), AutoList = new object[0] }), more);
        }

        /// <summary>Table 5001 of tournament 104 in the given phrase (0 Waiting, 1 Dealer, 2 PreFlop...).</summary>
        private static JObject Session(int phrase, object more, params JObject[] players)
            => Merge(JObject.FromObject(new { TournamentID = 104, RoomID = 4, GameSessionID = 5001, UniqueSessionID = "tour_5001", Phrase = phrase, Dealer = 0, BigBlind = 200, CommunityCards = new object[0], ListWinnerIDs = new long[0], Players = players }), more);

        /// <summary>
        /// Skips null overlays and replaces arrays rather than joining them, so Cards(51) replaces
        /// the two default cards. It changes into in place and returns it.
        /// </summary>
        private static JObject Merge(JObject into, params object[] more)
        {
            foreach (var m in more.Where(m => m != null)) into.Merge(JObject.FromObject(m), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            return into;
        }

        /// <summary>The actions of the own turn: (action, min, max).</summary>
        private static object Turn(params (int action, long min, long max)[] actions)
            => new { Account = 1001, Actions = actions.Select(a => new { Action = a.action, Min = a.min, Max = a.max }) };

        /// <summary>The final ranking of 104 with the player at the given rank among four.</summary>
        private static object[] Ranks(int mine)
        {
            // The three other players, each as (nickname, account id, avatar).
            var others = new[] { ("flop03", 1003L, "3"), ("river02", 1002L, "2"), ("turn04", 1004L, "4") };
            // Others fill the ranks around mine: with mine = 2, flop03 (i = 0) gets 1 and the rest
            // get i + 2, which is 3 and 4.
            var rows = others.Select((o, i) => new { TournamentID = 104, Rank = i + 1 < mine ? i + 1 : i + 2, AccountID = o.Item2, Nickname = o.Item1, PrizeValue = 0L, AvatarID = o.Item3 }).ToList();
            rows.Add(new { TournamentID = 104, Rank = mine, AccountID = 1001L, Nickname = "tester01", PrizeValue = 0L, AvatarID = "1" });
            // Prizes halve by rank from 80000: rank 1 gets 40000, rank 2 gets 20000 and rank 3
            // gets 10000, while rank 4 and beyond get 0.
            return rows.Select(r => (object)new { r.TournamentID, r.Rank, r.AccountID, r.Nickname, PrizeValue = r.Rank > 3 ? 0 : 80000 / (1 << r.Rank), r.AvatarID }).ToArray();
        }

        #endregion
    }
}
