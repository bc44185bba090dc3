/*
 * Drives one table of a tournament poker game: it builds the six seats from the server's game
 * session, then redraws them as the hub pushes phase changes, turns, joins, leaves, blinds,
 * results and chat. Start caches the account, joins the hub's current session and attaches itself
 * as the hub's listener, so the local player is mapped before pushed events arrive. Session and
 * _myPlayer are shared state: most handlers replace Session first and then work out seats with
 * ConvertPosFromServer, which always puts the local player in PlayerManagers[0]. Cards and chips
 * in flight come from three grow-on-demand pools of inactive objects, claimed by activating them
 * and released by deactivating them. Animations run as coroutines with DOTween tweens, several at
 * once, and the phase handlers clear the pools and effects left over from earlier steps.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Connection.GameHubs.Tournament;
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Managers.CommonCardGame;
using Assets.Scripts.Managers.PokerTournament.Chat;
using Assets.Scripts.Models.Account;
using Assets.Scripts.Models.Chat;
using Assets.Scripts.Models.Enums;
using Assets.Scripts.Models.PokerTournament;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.PokerTournament
{
    public class TourPokerManager : BSingleton<TourPokerManager>
    {
        #region private const

        /// <summary>
        /// Default number of chips in one pile animation, and also the base the pile split in
        /// IeMoveChip scales from: with 12 chips the columns hold 5, 4 and 3.
        /// </summary>
        private const int MaxChip = 12;

        #endregion

        #region public hide field

        /// <summary>
        ///     hide field
        /// </summary>
        [HideInInspector] public PokerTourHub Hub;

        #endregion

        #region public field

        /// <summary>
        ///     Transform 'popup' in Scene
        /// </summary>
        public Transform PopupTrans;

        /// <summary>
        ///     Pannel Player
        /// </summary>
        public GameObject PanelPlayers;

        /// <summary>
        ///     FullHouse Effect
        /// </summary>
        public GameObject FullHouseEff;

        /// <summary>
        ///     Four Of A Kind Effect
        /// </summary>
        public GameObject FourOfAKindEff;

        /// <summary>
        ///     Straight-Flush & Royal-Flush Effect
        /// </summary>
        public GameObject StraightFlushEff;

        /// <summary>
        ///     Flush Effect
        /// </summary>
        public GameObject FlushEff;

        /// <summary>
        ///     Straight Effect
        /// </summary>
        public GameObject StraightEff;

        /// <summary>
        ///     High card, One pair, TwoPair and ThreeOfKind Effect
        /// </summary>
        public GameObject RankEffect;

        /// <summary>
        ///     Win JackPot Effect
        /// </summary>
        public GameObject WinJackpotEff;

        /// <summary>
        ///     Table Final Effect
        /// </summary>
        public GameObject TableFinalEff;

        /// <summary>
        ///     txtRank
        /// </summary>
        public Text TxtRank;

        /// <summary>
        ///     Jackpot prize value
        /// </summary>
        public Text TxtPrizeJackpot;

        /// <summary>
        ///     Jackpot value
        /// </summary>
        public Text TxtJackpot;

        public Text TxtBetValue;

        /// <summary>
        /// Seat views in table order; index 0 is always the local player. MappingPlayer and
        /// ConvertPos assume six seats, indices 0 to 5.
        /// </summary>
        public List<TourPokerPlayerManager> PlayerManagers;

        public FlashMessageManager FlashMessage;

        public TourPokerButtonManager ButtonManager;

        public TourPokerCommunityCard CommunityCardManager;

        public TourPokerRankingManager RankingManager;
        public TourPokerChatManager ChatManager;

        [SerializeField] public List<Sprite> CardSprites;

        /// <summary>
        ///     backObj sprite
        /// </summary>
        [SerializeField] public Sprite CardHideSprite;

        public List<Sprite> RankSprites;
        /// <summary>
        /// Card, chip and player-chip pools. An object is free while inactive; the Get methods hand
        /// out the first inactive one, so a caller must activate it at once to keep it.
        /// </summary>
        [HideInInspector] public List<GameObject> PoolCardObj;
        [HideInInspector] public List<GameObject> PoolChipObj;
        [HideInInspector] public List<GameObject> PoolChipPlayer;
        public GameObject CardTemp;

        public GameObject ChipTemp;

        public GameObject DealerTemp;

        /// <summary>
        /// Pot chip display; its game object is also the template that GetChipPlayer clones.
        /// </summary>
        public CardGameChip ChipPot;

        /// <summary>
        /// Refund chip displays. ShowResult fills them in player order until all are used, so
        /// refunds beyond this count are not shown.
        /// </summary>
        public List<CardGameChip> ChipRefunds;

        #endregion

        #region private field

        /// <summary>
        /// The local player's model. JoinRoom sets it, MappingPlayer replaces it, and seat
        /// conversions use its Position as the reference seat.
        /// </summary>
        private PlayerModel _myPlayer;
        /// <summary>
        /// The latest session from the server. Most handlers overwrite it before redrawing, so it
        /// always matches the newest pushed state.
        /// </summary>
        public GameSession Session;
        private AccountModel _accountInfo;

        /// <summary>
        /// Pending half-time turn prompt; it is stopped when a new turn starts or the current one
        /// finishes.
        /// </summary>
        private Coroutine _coInvite;
        /// <summary>
        /// Running pre-tournament countdown; Init stops it before possibly starting a new one, so
        /// two countdowns never write to the flash message at once.
        /// </summary>
        private Coroutine _coFakeTimer;

        #endregion

        #region monobehavior method

        /// <summary>
        /// Order matters here: account info is cached before JoinRoom, which matches players
        /// against it, and JoinRoom builds the table from Hub.Session before ClientListener
        /// attaches this manager to the hub.
        /// </summary>
        private void Start()
        {
            PopupManager.Instance.SetContainer(PopupTrans);
            GameManager.Instance.UserState = EUserState.InGame;
            GameManager.Instance.TourChatHub.Init();
            GameManager.Instance.TourChatHub.ClientListener();
            _accountInfo = GameManager.AccountInfo;
            Hub = GameManager.Instance.PokerTourHub;
            JoinRoom(Hub.Session);
            Hub.ClientListener(this);
        }

        /// <summary>
        /// Polls the jackpot every 30 seconds, first after 2 seconds. GetJackpot is called by its
        /// name as a string, so renaming the method breaks the poll.
        /// </summary>
        private void OnEnable()
        {
            InvokeRepeating("GetJackpot", 2, 30);
        }

        private void OnDisable()
        {
            CancelInvoke("GetJackpot");
        }

        #endregion

        #region public method

        #region public update method

        #region cards

        /// <summary>
        /// Sets up the table for a newly joined session. With no player list it creates a local
        /// placeholder with 10000 chips in Waiting status. When the hand has gone beyond PreFlop it
        /// also restores the pot, the community cards and the card backs, so a player who joins
        /// mid-hand sees the current state.
        /// </summary>
        public void JoinRoom(GameSession session)
        {
            FlashMessage.Hide();
            Session = session;
            _myPlayer = Session.Players != null
                ? Session.Players.Find(player => player.AccountId == _accountInfo.AccountID)
                : new PlayerModel
                {
                    Account = GameManager.AccountInfo,
                    AccountId = GameManager.AccountInfo.AccountID,
                    PlayerStatus = PlayerStatus.Waiting,
                    Chips = 10000
                };
            // The stand-in is then the session's one player, so the seats show it.
            if (Session.Players == null) Session.Players = new List<PlayerModel> { _myPlayer };

            // The room id selects a fixed bet label; ids outside 1 to 5 give an empty label.
            TxtBetValue.text = ConvertRoomId(Session.RoomID);

            CardGameBackgroundManager.Instance.SetBackGround(true);
            if (!string.IsNullOrEmpty(Session.UniqueSessionID))
                ChatManager.SetChanel(Session.UniqueSessionID);

            Init();
            // Only later phases need restoring, because PreFlop and earlier show nothing on the
            // table yet.
            if (Session.Phrase > PokerPhrases.PreFlop)
            {
                ChipPot.Show(Session.TempPot);
                CommunityCardManager.ShowComCards(Session.CommunityCards);
                FakeCardsPlayer(Session.Players);
                FlashMessage.Hide();
            }
        }

        /// <summary>
        /// Clears every seat, pooled object, refund chip and effect, then maps the session's
        /// players back onto the seats. A fake session shows the countdown and filler seats; any
        /// other session shows the wait-for-next-game message. The dealer marker appears only when
        /// Session.Dealer is positive and that account is seated.
        /// </summary>
        public void Init()
        {
            foreach (var tourPokerPlayerManager in PlayerManagers)
                tourPokerPlayerManager.Init();
            foreach (var go in PoolCardObj)
                go.SetActive(false);
            foreach (var go in PoolChipObj)
                go.SetActive(false);
            foreach (var go in PoolChipPlayer)
                go.SetActive(false);
            foreach (var cardGameChip in ChipRefunds)
                cardGameChip.Hide();

            MappingPlayer(Session.Players);
            HideSpecialCard();
            TableFinalEff.SetActive(false);
            WinJackpotEff.SetActive(false);
            CommunityCardManager.Init();

            ButtonManager.DisableButton();

            // Stop any earlier countdown first, or an old one would keep overwriting the message.
            if (_coFakeTimer != null)
                StopCoroutine(_coFakeTimer);
            if (Session.IsFake)
            {
                _coFakeTimer = StartCoroutine(FakeTimer(Session.RemainTime));
                FakePlayer();
            }
            else
            {
                FlashMessage.ShowMessageNotHide("CHỜ VÁN MỚI");
            }

            var dealer =
                PlayerManagers.Find(p => p.AccountId == Session.Dealer && Session.Dealer > 0);
            if (dealer != null)
                dealer.ShowDealer(true);

            // Ranks load asynchronously; MapRankingPlayer applies them when the reply comes.
            GetTableRank();
        }

        /// <summary>
        /// Counts down once per second, showing the remaining time through Utils.SecondToDateTime.
        /// It hides the message when time reaches zero; a start value of zero or less hides it at
        /// once.
        /// </summary>
        private IEnumerator FakeTimer(int time)
        {
            while (time > 0)
            {
                FlashMessage.ShowMessageNotEffect("CHỜ GIẢI ĐẤU DIỄN RA: " + Utils.SecondToDateTime(time));
                time--;
                yield return new WaitForSeconds(1f);
            }
            FlashMessage.Hide(); 
        }

        #endregion

        #region public card object

        /// <summary>
        ///     Create Pooling Object
        /// </summary>
        /// <returns>Card's Object</returns>
        public GameObject GetCardObj()
        {
            // Reuses the first inactive card. Only when all are active is a new clone made; it
            // stays inactive, so the caller must activate and parent it.
            for (var i = 0; i < PoolCardObj.Count; i++)
                if (!PoolCardObj[i].activeSelf)
                    return PoolCardObj[i];

            var cardObj = Instantiate(CardTemp);
            cardObj.SetActive(false);
            PoolCardObj.Add(cardObj);
            return cardObj;
        }

        /// <summary>
        /// Same pooling as GetCardObj, for table chips cloned from ChipTemp.
        /// </summary>
        public GameObject GetChipObj()
        {
            for (var i = 0; i < PoolChipObj.Count; i++)
                if (!PoolChipObj[i].activeSelf)
                    return PoolChipObj[i];

            var chipObj = Instantiate(ChipTemp);
            chipObj.SetActive(false);
            PoolChipObj.Add(chipObj);
            return chipObj;
        }

        /// <summary>
        /// Same pooling, for chip stacks cloned from the pot display, used by IeMoveChipOne.
        /// </summary>
        public GameObject GetChipPlayer()
        {
            for (var i = 0; i < PoolChipPlayer.Count; i++)
                if (!PoolChipPlayer[i].activeSelf)
                    return PoolChipPlayer[i];

            var chipPlayer = Instantiate(ChipPot.gameObject);
            chipPlayer.SetActive(false);
            PoolChipPlayer.Add(chipPlayer);
            return chipPlayer;
        }

        /// <summary>
        /// Shows the timer on the seat of accountId and hides it on all the others; an accountId of
        /// zero or less hides every timer.
        /// </summary>
        private void ShowTimer(long accountId, int time)
        {
            foreach (var tourPokerPlayerManager in PlayerManagers)
                if (accountId > 0 && tourPokerPlayerManager.AccountId == accountId)
                    tourPokerPlayerManager.ShowTimer(time);
                else
                    tourPokerPlayerManager.HideTimer();
        }

        /// <summary>
        /// Redraws hands for someone joining mid-hand. Spectators and players not in Playing status
        /// are skipped. Other players get card backs, or a blurred seat if they folded; the local
        /// player's own cards go face up in slot 0 unless folded.
        /// </summary>
        private void FakeCardsPlayer(List<PlayerModel> players)
        {
            foreach (var p in players)
            {
                if (p.PlayerStatus != PlayerStatus.Playing || p.Position < 0)
                    continue;

                if (p.AccountId != _myPlayer.AccountId)
                {
                    var pos = ConvertPosFromServer(p.Position, _myPlayer.Position);
                    if (!p.IsFold)
                    {
                        PlayerManagers[pos].ShowOtherPlayerCard();
                    }
                    else
                        PlayerManagers[pos].BlearPlayer(true);
                }
                else if (!p.IsFold)
                    PlayerManagers[0].ShowCard(p.Cards);
            }
        }

        /// <summary>
        /// Marks only the first seat with the matching account as connected or disconnected.
        /// </summary>
        public void UpdateConnectionStatus(PokerPlayerStatus playerStatus)
        {
            foreach (var tourPokerPlayerManager in PlayerManagers)
                if (tourPokerPlayerManager.AccountId == playerStatus.Id)
                {
                    tourPokerPlayerManager.ShowDisconnected(playerStatus.Status == ConnectionStatus.Disconnected);
                    break;
                }
        }

        /// <summary>
        /// Passes the refund to the first seat with the matching account; no seat means nothing
        /// happens.
        /// </summary>
        public void Refund(long accountId, long amount, long chips, long pot)
        {
            foreach (var tourPokerPlayerManager in PlayerManagers)
                if (tourPokerPlayerManager.AccountId == accountId)
                {
                    tourPokerPlayerManager.Refund(amount, chips);
                    break;
                }
        }

        /// <summary>
        /// Main phase handler. Phase checks compare enum values, so their order matters. Phases
        /// strictly between Waiting and EndGame remap the seats and auto-action buttons. Phases
        /// after Flop, up to and including EndGame, sweep the bets into the pot, and the pot total
        /// appears 0.5 s later.
        /// </summary>
        public void ChangePhrase(int time, GameSession session)
        {
            Session = session;
            CardGameBackgroundManager.Instance.MappingRoomInfo("#" + Session.GameSessionID,
                string.Empty, string.Empty,string.Empty);

            var comCards = Session.CommunityCards;
            if (Session.Phrase < PokerPhrases.EndGame && Session.Phrase > PokerPhrases.Waiting)
            {
                MappingPlayer(Session.Players);
                ButtonManager.ShowAuto(_myPlayer.AutoList, _myPlayer.Auto);
                // Action labels stay for one second before being cleared; all-in seats keep
                // theirs.
                StartCoroutine(HideEffectTimeOut());
            }

            if (Session.Phrase > PokerPhrases.Flop && Session.Phrase <= PokerPhrases.EndGame)
            {
                StartCoroutine(MoveChipToPot());
                StartCoroutine(ShowChipPot());
            }
            switch (Session.Phrase)
            {
                // A new game resets the whole table and puts the countdown on the dealer's seat.
                case PokerPhrases.Waiting:
                    Init();
                    RankingManager.GetRanking();
                    ShowTimer(Session.Dealer, time);
                    break;
                // Clears the previous hand's rank effect, community cards and pot before dealing
                // new hole cards.
                case PokerPhrases.PreFlop:
                    HideSpecialCard();
                    FlashMessage.Hide();
                    CommunityCardManager.Init();
                    ChipPot.Hide();
                    StartCoroutine(SlpitCard(Session.Players));
                    break;
                // Flop, Turn and River all pass the full community card list; the community card
                // manager works out what to flip.
                case PokerPhrases.Flop:
                    CommunityCardManager.FlipCommunityCards(comCards);
                    break;
                case PokerPhrases.Turn:
                    CommunityCardManager.FlipCommunityCards(comCards);
                    break;
                case PokerPhrases.River:
                    CommunityCardManager.FlipCommunityCards(comCards);
                    break;
                case PokerPhrases.Showdown:
                    StartCoroutine(ShowResult(Session.Players, comCards, Session.ListWinnerIDs));
                    break;
            }
        }

        private IEnumerator ShowChipPot()
        {
            yield return new WaitForSeconds(0.5f);
            ChipPot.Show(Session.TempPot);
        }

        /// <summary>
        /// Plays out the showdown in steps: reveal hands and refund chips, flip the board, mark
        /// losers, then show each winner in turn, and finally return any refund chips not yet paid
        /// out.
        /// </summary>
        private IEnumerator ShowResult(List<PlayerModel> players, List<Card> comCards, List<long> playerWins)
        {
            // Sorts the caller's list in place using PlayerModel's own ordering, so reveals and
            // wins play in that order.
            players.Sort();
            yield return new WaitForSeconds(1f);
            HideEffect();

            // Refund chips are given out in order, one display per refunded player, and stop when
            // ChipRefunds runs out.
            var countChip = 0;
            foreach (var player in players)
                foreach (var p in PlayerManagers)
                    if (p.AccountId == player.AccountId)
                    {
                        if (!player.IsFold)
                            p.FlipCard(player.Cards);
                        if (player.Result.Refund > 0 && countChip < ChipRefunds.Count)
                        {
                            ChipRefunds[countChip].Show(player.AccountId, player.Result.Refund);
                            countChip++;
                        }
                    }

                   yield return new WaitForSeconds(0.6f);
            CommunityCardManager.FlipCommunityCards(comCards);
            yield return new WaitForSeconds(0.6f);

            // A seat is shown as losing only when its revenue is negative, it is not a winner and
            // it did not fold; folded players are left as they were.
            foreach (var player in players)
                foreach (var p in PlayerManagers)
                    if (p.AccountId == player.AccountId && player.Result.Revenue < 0 && !playerWins.Contains(player.AccountId) && !player.IsFold)
                    {
                        p.UpdateCoin(player.Chips);
                        p.ShowLose();
                    }

            foreach (var player in players)
            {
                // Find on a list of longs returns 0 when the player is not a winner, so the check
                // below treats winnerId 0 as "not a winner".
                var winnerId = playerWins.Find(x => x == player.AccountId);
                if (winnerId == _myPlayer.AccountId)
                    SoundManager.Instance.PlaySmallPotWin();
                if (player.PlayerStatus != PlayerStatus.Playing || winnerId == 0)
                    continue;
                foreach (var playerManager in PlayerManagers)
                    if (playerManager.AccountId == winnerId)
                    {
                        // The last two entries of BestHandInfo.CardValues are used: the
                        // second-to-last is shown on the seat, but only when the last has any
                        // cards, and the last is shown on the community cards.
                        if (player.BestHandInfo.CardValues[player.BestHandInfo.CardValues.Count - 1].Count > 0)
                            playerManager.ShowCardResult(player.BestHandInfo.CardValues[
                                player.BestHandInfo.CardValues.Count - 2]);
                        CommunityCardManager.ShowRank(player.BestHandInfo.CardValues[
                            player.BestHandInfo.CardValues.Count - 1]);
                        ShowSpecialCard(player.BestHandInfo.Name);
                        playerManager.ShowWin(player.Result.Refund);
                        var chipRefund = ChipRefunds.Find(x => x.AccountId == winnerId);
                        if (chipRefund != null)
                        {
                            // The winner's refund chips fly from just left of the refund display
                            // to the seat; the 3-second wait after the update keeps each winner on
                            // screen before the next.
                            yield return StartCoroutine(IeMoveChip(playerManager.transform.parent, new Vector3(chipRefund.BasePosition.x - 40, chipRefund.BasePosition.y),
                                playerManager.transform.localPosition, .5f,MaxChip));
                            chipRefund.Hide();
                        }
                        playerManager.UpdateCoin(player.Chips);
                        yield return new WaitForSeconds(3f);
                        break;
                    }
            }

            // Pays out the refund chips left over after the winners' loop, such as refunds to
            // non-winners. Displays with AccountId 0 are unused.
            foreach (var chipRefund in ChipRefunds)
            {
                if (chipRefund.AccountId == 0)
                    continue;
                foreach (var player in PlayerManagers)
                    if (player.AccountId > 0 && player.AccountId == chipRefund.AccountId)
                    {
                        yield return StartCoroutine(IeMoveChip(player.transform.parent, new Vector3(chipRefund.BasePosition.x - 40, chipRefund.BasePosition.y),
                        player.transform.localPosition, .5f, MaxChip));
                        chipRefund.Hide();
                    }
            }
        }

        /// <summary>
        /// Coroutine: the caller must start it. Shows the final-table effect for three seconds.
        /// </summary>
        public IEnumerator ShowTableFinal()
        {
            TableFinalEff.SetActive(true);
            yield return new WaitForSeconds(3f);
            TableFinalEff.SetActive(false);
        }
        #endregion

        #region Utils

        /// <summary>
        /// Hides every hand effect first, so only one shows. The four lowest ranks share RankEffect
        /// and differ only in the text set; straight flush and royal flush share one effect.
        /// </summary>
        private void ShowSpecialCard(FamilyName rank)
        {
            HideSpecialCard();
            switch (rank)
            {
                case FamilyName.HighCard:
                    RankEffect.SetActive(true);
                    TxtRank.text = "BÀI CAO";
                    break;
                case FamilyName.OnePair:
                    RankEffect.SetActive(true);
                    TxtRank.text = "ĐÔI";
                    break;
                case FamilyName.TwoPair:
                    RankEffect.SetActive(true);
                    TxtRank.text = "THÚ";
                    break;
                case FamilyName.ThreeOfAKind:
                    RankEffect.SetActive(true);
                    TxtRank.text = "XÁM";
                    break;
                case FamilyName.Straight:
                    StraightEff.SetActive(true);
                    break;
                case FamilyName.Flush:
                    FlushEff.SetActive(true);
                    break;
                case FamilyName.FullHouse:
                    FullHouseEff.SetActive(true);
                    break;
                case FamilyName.FourOfAKind:
                    FourOfAKindEff.SetActive(true);
                    break;
                case FamilyName.StraightFlush:
                case FamilyName.RoyalFlush:
                    StraightFlushEff.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Puts each seated player in their view slot and then resets the slots nobody took.
        /// Spectators (Position below 0) get no seat, and the local spectator gets a notice. Other
        /// players are placed relative to _myPlayer.Position, so the local player's entry should be
        /// handled before theirs for the offsets to use the new seat.
        /// </summary>
        private void MappingPlayer(List<PlayerModel> playerModels)
        {
            // Starts with all six slots and removes each occupied one; what remains is reset at
            // the end.
            List<int> blankPlayerPos = new List<int>() { 0, 1, 2, 3, 4, 5 };
            foreach (var player in playerModels)
            {
                if (player.Position < 0)
                {
                    if (player.AccountId == _accountInfo.AccountID)
                        FlashMessage.ShowMessage(
                            "Bạn đang ở chế độ người xem, xin vui lòng đợi", 3);
                    continue;
                }
                if (player.AccountId == _accountInfo.AccountID)
                {
                    _myPlayer = player;
                    blankPlayerPos.Remove(0);
                    PlayerManagers[0].SetPlayerInfo(player, true);
                    PlayerManagers[0].BlearPlayer(player.PlayerStatus == PlayerStatus.Waiting || player.IsFold);
                    if (player.IsAllIn && Session.Phrase > PokerPhrases.PreFlop)
                        PlayerManagers[0].ShowAllIn();
                }
                else
                {
                    var pos = ConvertPosFromServer(player.Position, _myPlayer.Position);
                    blankPlayerPos.Remove(pos);
                    PlayerManagers[pos].SetPlayerInfo(player, false);
                    PlayerManagers[pos].BlearPlayer(player.PlayerStatus == PlayerStatus.Waiting || player.IsFold);
                    // Card backs for other players appear only in phases after Flop and before
                    // EndGame, and only for players still in the hand.
                    if (player.PlayerStatus == PlayerStatus.Playing && Session.Phrase > PokerPhrases.Flop
                        && Session.Phrase < PokerPhrases.EndGame && !player.IsFold)
                        PlayerManagers[pos].ShowOtherPlayerCard();
                    if (player.IsAllIn && Session.Phrase > PokerPhrases.PreFlop)
                        PlayerManagers[pos].ShowAllIn();
                }
            }
            foreach (var i in blankPlayerPos)
                PlayerManagers[i].Init();
        }


        /// <summary>
        /// Fills slots 1 onward with filler players; slot 0 is left for the local player.
        /// </summary>
        private void FakePlayer()
        {
            for (var i = 1; i < PlayerManagers.Count; i++)
            {
                PlayerManagers[i].FakePlayer();
            }
        }
        #endregion

        #region public add and remove player

        /// <summary>
        /// Updates the session for every joiner, but only seated players (Position 0 or more) get a
        /// seat drawn.
        /// </summary>
        public void PlayerJoinRoom(PlayerModel player, GameSession session)
        {
            SoundManager.Instance.PlayJoinRoom();
            Session = session;
            if (player.Position < 0)
                return;

            var pos = ConvertPosFromServer(player.Position, _myPlayer.Position);

            PlayerManagers[pos].SetPlayerInfo(player, false);
            PlayerManagers[pos].BlearPlayer(player.PlayerStatus == PlayerStatus.Waiting);
        }

        /// <summary>
        /// If the local player leaves, the leave popup is shown and no seat is touched. Otherwise
        /// the first matching seat is cleared with its rank and chat bubble.
        /// </summary>
        public void PlayerLeave(long accountId)
        {
            if (accountId == _myPlayer.AccountId)
            {
                FlashMessage.Hide();
                PopupTourPokerManager.Instance.ShowLeaveGame();
                return;
            }

            foreach (var tourPokerPlayerManager in PlayerManagers)
                if (tourPokerPlayerManager.AccountId == accountId)
                {
                    tourPokerPlayerManager.Init();
                    tourPokerPlayerManager.DisableRank();
                    tourPokerPlayerManager.HideChat();
                    break;
                }
        }
        #endregion

        #region public actions

        /// <summary>
        /// Starts a player's turn. The previous half-time prompt is replaced, the timer moves to
        /// the acting seat, and action buttons are shown only when the local player is to act.
        /// </summary>
        public void StartActions(int time, PokerState state)
        {
            if (_coInvite != null)
                StopCoroutine(_coInvite);
            _coInvite = StartCoroutine(ShowAniInvite(time, state.Account));

            ShowTimer(state.Account, time);
            foreach (var p in PlayerManagers)
                if (p.AccountId == state.Account)
                {
                    p.HideEffect();
                    break;
                }

            ButtonManager.DisableButton();
            if (_myPlayer.AccountId == state.Account)
                ButtonManager.ShowAction(state.Actions);
        }

        /// <summary>
        /// Fires at half the turn time; for a 20-second turn the invite animation plays after 10 s,
        /// with a countdown sound only on the local player's turn.
        /// </summary>
        private IEnumerator ShowAniInvite(int time, long accountId)
        {
            yield return new WaitForSeconds(time / 2f);
            CardGameBackgroundManager.Instance.OnInvite();
            if (accountId == _myPlayer.AccountId)
                SoundManager.Instance.PlayCountDown();
        }

        /// <summary>
        /// Ends a turn. It cancels the pending prompt, refreshes the auto-action buttons from the
        /// given player, and shows the action on the acting seat. A local fold blurs the cards in
        /// slot 0; another player's fold removes their card backs.
        /// </summary>
        public void FinishActions(long accountId, PokerRoundDetail roundDetail, int pot, PlayerModel player)
        {
            if (_coInvite != null)
                StopCoroutine(_coInvite);
            ButtonManager.ShowAuto(player.AutoList, player.Auto);
            for (var index = 0; index < PlayerManagers.Count; index++)
                if (PlayerManagers[index].AccountId == accountId)
                {
                    PlayerManagers[index].ShowAction(roundDetail);
                    PlayerManagers[index].HideTimer();
                    if (_myPlayer.AccountId == accountId)
                    {
                        ButtonManager.DisableButton();
                        if (roundDetail.Action == PokerActions.Fold)
                            PlayerManagers[0].BlearCard(true);
                    }
                    else if (roundDetail.Action == PokerActions.Fold)
                    {
                        PlayerManagers[index].RemoveOtherPlayerCard(index);
                    }

                    break;
                }
        }

        /// <summary>
        /// Reveals another player's cards. The local player is excluded because their own cards are
        /// already face up.
        /// </summary>
        public void PlayerFlipCards(long accountId, List<Card> cards)
        {
            foreach (var player in PlayerManagers)
                if (player.AccountId == accountId && player.AccountId != _myPlayer.AccountId)
                {
                    player.FlipCard(cards);
                    return;
                }
        }


        /// <summary>
        /// Turns a server seat into a view slot, counting backwards from the local seat, which
        /// becomes 0. For myPos 2 and pos 4: 2 - 4 &lt; 0, so 6 - 4 + 2 = 4. For myPos 3 and pos 1
        /// the result is 2. Inputs in 0 to 5 give 0 to 5.
        /// </summary>
        private int ConvertPosFromServer(int pos, int myPos)
        {
            return myPos - pos >= 0 ? myPos - pos : 6 - pos + myPos;
        }

        /// <summary>
        /// A message holding the emoticon marker is shown as an emotion with the marker removed;
        /// any other message is shown as text for 3 seconds on the first matching seat.
        /// </summary>
        public void RecieveMessage(int accountId, string accountName, string message)
        {
            foreach (var tourPokerPlayerManager in PlayerManagers)
                if (tourPokerPlayerManager.AccountId == accountId)
                {
                    if (message.Contains("__<emoticon>"))
                        tourPokerPlayerManager.ShowEmotion(message.Replace("__<emoticon>", string.Empty), 3f);
                    else
                        tourPokerPlayerManager.ShowMessage(message, 3f);
                    break;
                }
        }

        #endregion

        #region public effect

        /// <summary>
        /// Flies a pooled card from the deck point (6, 206) to toPos. Over 80% of the duration it
        /// moves, spins and grows to 80% of endScale, then takes two 10% steps to 95% and to full
        /// size. The card stays active; SlpitCard later deactivates all pooled cards.
        /// </summary>
        private IEnumerator IeFlyCard(Vector3 toPos, float endScale, float zRotation, float duration)
        {
            var cardTemp = GetCardObj();
            cardTemp.SetActive(true);
            cardTemp.transform.SetParent(PanelPlayers.transform);
            cardTemp.transform.SetAsLastSibling();
            cardTemp.transform.localScale = new Vector3(.2f, .2f, 1);
            cardTemp.transform.localPosition = new Vector3(6, 206, 0);
            cardTemp.transform.localRotation = Quaternion.Euler(Vector3.zero);
            cardTemp.transform.DOLocalMove(toPos, 0.8f * duration);
            cardTemp.transform.DOLocalRotate(new Vector3(0, 0, zRotation), 0.8f * duration, RotateMode.FastBeyond360);
            yield return cardTemp.transform.DOScale(0.8f * endScale, 0.8f * duration).WaitForCompletion();
            yield return cardTemp.transform.DOScale(0.95f * endScale, 0.1f * duration).WaitForCompletion();
            yield return cardTemp.transform.DOScale(endScale, 0.1f * duration).WaitForCompletion();
        }

        /// <summary>
        /// Same flight as IeFlyCard, but the card is deactivated afterwards and goes back to the
        /// pool.
        /// </summary>
        private IEnumerator IeFlyCardNHide(Vector3 toPos, float endScale, float zRotation, float duration)
        {
            var cardTemp = GetCardObj();
            cardTemp.SetActive(true);
            cardTemp.transform.SetParent(PanelPlayers.transform);
            cardTemp.transform.SetAsLastSibling();
            cardTemp.transform.localScale = new Vector3(.2f, .2f, 1);
            cardTemp.transform.localPosition = new Vector3(6, 206, 0);
            cardTemp.transform.localRotation = Quaternion.Euler(Vector3.zero);
            cardTemp.transform.DOLocalMove(toPos, 0.8f * duration);
            cardTemp.transform.DOLocalRotate(new Vector3(0, 0, zRotation), 0.8f * duration, RotateMode.FastBeyond360);
            yield return cardTemp.transform.DOScale(0.8f * endScale, 0.8f * duration).WaitForCompletion();
            yield return cardTemp.transform.DOScale(0.95f * endScale, 0.1f * duration).WaitForCompletion();
            yield return cardTemp.transform.DOScale(endScale, 0.1f * duration).WaitForCompletion();
            cardTemp.SetActive(false);
        }

        /// <summary>
        /// Flies a card from a seat back to the deck point while it fades out and spins 350°. The
        /// alpha is reset to white afterwards, or the next user of this pooled card would get an
        /// invisible card.
        /// </summary>
        public IEnumerator IeMoveCardToDealer(int pos, float duration)
        {
            var cardTemp = GetCardObj();
            cardTemp.SetActive(true);
            cardTemp.transform.SetParent(PanelPlayers.transform);
            cardTemp.transform.SetAsLastSibling();
            cardTemp.transform.localScale = new Vector3(0.49f, .49f, 1);
            cardTemp.transform.localPosition = ConvertPos(pos);
            cardTemp.transform.localRotation = Quaternion.Euler(Vector3.zero);
            cardTemp.transform.DOLocalMove(new Vector3(6, 206, 0), duration);
            cardTemp.GetComponent<Image>().DOFade(0, duration);
            yield return cardTemp.transform.DOLocalRotate(new Vector3(0, 0, 350), duration, RotateMode.FastBeyond360)
                .WaitForCompletion();
            cardTemp.SetActive(false);
            cardTemp.GetComponent<Image>().color = Color.white;
        }

        /// <summary>
        /// Moves the dealer button from `from` to slot pos, then shows the dealer marker on that
        /// slot only. pos must be a valid PlayerManagers index.
        /// </summary>
        public IEnumerator IeMoveDealerToPlayer(Vector3 from, int pos, float dur)
        {
            DealerTemp.SetActive(true);
            DealerTemp.transform.SetAsLastSibling();
            DealerTemp.transform.localPosition = from;
            DealerTemp.transform.localScale = Vector3.one;
            yield return DealerTemp.transform.DOLocalMove(PlayerManagers[pos].transform.localPosition, dur)
                .WaitForCompletion();
            DealerTemp.SetActive(false);
            for (var index = 0; index < PlayerManagers.Count; index++) PlayerManagers[index].ShowDealer(pos == index);
        }

        /// <summary>
        /// Deals two cards to a slot, one after the other, each taking half of duration; the second
        /// lands offset by distance.x to the right and distance.y down.
        /// </summary>
        private IEnumerator IeFlipCard(int pos, float endScale, Vector2 distance, float duration)
        {
            SoundManager.Instance.PlayChiaBai();
            var toPos = ConvertPos(pos);
            yield return StartCoroutine(IeFlyCard(toPos, endScale, -350f, duration / 2));
            yield return
                StartCoroutine(IeFlyCard(new Vector3(toPos.x + distance.x, toPos.y - distance.y, toPos.z), endScale,
                    -370f,
                    duration / 2));
        }

        private void HideSpecialCard()
        {
            FullHouseEff.SetActive(false);
            FourOfAKindEff.SetActive(false);
            StraightFlushEff.SetActive(false);
            FlushEff.SetActive(false);
            StraightEff.SetActive(false);
            RankEffect.SetActive(false);
        }

        /// <summary>
        /// Deals hole cards once to each playing seat, going down from the dealer's slot and
        /// wrapping around: with six slots and the dealer in slot 2 the order is 2, 1, 0, 5, 4, 3.
        /// A dealer not found counts as slot 0. Each deal waits 0.4 s while its 1-second flight
        /// runs on, so several cards are in the air at once.
        /// </summary>
        private IEnumerator SlpitCard(List<PlayerModel> players)
        {
            var dealerPos = 0;
            for (int i = 0; i < PlayerManagers.Count; i++)
            {
                if (PlayerManagers[i].AccountId == Session.Dealer)
                {
                    dealerPos = i;
                    break;
                }
            }
            CardGameBackgroundManager.Instance.OnSlpitCardPhare1();
            yield return new WaitForSeconds(0.2f);
            for (var i = dealerPos; i >= 0; i--)
            {
                if (players.Find(x => x.AccountId > 0 && x.AccountId == PlayerManagers[i].AccountId && x.PlayerStatus == PlayerStatus.Playing) != null)
                {
                    // The local slot gets larger cards spread further apart than the others.
                    StartCoroutine( i == 0 ? 
                        IeFlipCard(i, 1.3f, new Vector2(49, 7), 1f) : 
                        IeFlipCard(i, 0.49f, new Vector2(12, 0.5f), 1f));
                    CardGameBackgroundManager.Instance.OnSlpitCardPhare2();
                    yield return new WaitForSeconds(0.2f);
                    CardGameBackgroundManager.Instance.OnSlpitCardPhare2();
                    yield return new WaitForSeconds(0.2f);
                }
            }

            for (var i = PlayerManagers.Count - 1; i > dealerPos; i--)
            {
                if (players.Find(x => x.AccountId > 0 && x.AccountId == PlayerManagers[i].AccountId && x.PlayerStatus == PlayerStatus.Playing) != null)
                {
                    StartCoroutine( i == 0 ? 
                        IeFlipCard(i, 1.3f, new Vector2(49, 7), 1f) : 
                        IeFlipCard(i, 0.49f, new Vector2(12, 0.5f), 1f));
                    CardGameBackgroundManager.Instance.OnSlpitCardPhare2();
                    yield return new WaitForSeconds(0.2f);
                    CardGameBackgroundManager.Instance.OnSlpitCardPhare2();
                    yield return new WaitForSeconds(0.2f);
                }
            }
            // Once the flights end, all flying cards are hidden and replaced by each seat's own
            // card display.
            yield return new WaitForSeconds(0.3f);
            CardGameBackgroundManager.Instance.OnIdle();
            foreach (var go in PoolCardObj)
                go.SetActive(false);
            for (var i = 0; i < PlayerManagers.Count; i++)
            {
                var player = players.Find(x => x.AccountId > 0 
                    && x.AccountId == PlayerManagers[i].AccountId
                     && x.PlayerStatus == PlayerStatus.Playing);
                if (player != null)
                {
                    if (i != 0)
                        PlayerManagers[i].ShowOtherPlayerCard();
                    else
                    {
                        // An OrdinalValue of -1 is treated as a hidden card, so card backs are
                        // drawn before FlipCard.
                        if (player.Cards[0].OrdinalValue == -1)
                            PlayerManagers[0].ShowOtherPlayerCard();
                        PlayerManagers[0].FlipCard(player.Cards);
                    }
     
                    // Shows each dealt player's current round bet, such as the blinds.
                    PlayerManagers[i].ShowChip(player.BetInRound);
                }
            }
        }

        /// <summary>
        /// Fixed local positions of the six slots; any other index gives the origin.
        /// </summary>
        private Vector3 ConvertPos(int pos)
        {
            switch (pos)
            {
                case 0:
                    return new Vector3(-83, -201, 0);
                case 1:
                    return new Vector3(171.5f, -173.5f, 0);
                case 2:
                    return new Vector3(429.5f, 16, 0);
                case 3:
                    return new Vector3(213.5f, 209.5f, 0);
                case 4:
                    return new Vector3(-213.5f, 209.5f, 0);
                case 5:
                    return new Vector3(-444.5f, 17, 0);
                default:
                    return Vector3.zero;
            }
        }

        /// <summary>
        /// Fixed bet labels for room ids 1 to 5; any other id gives an empty string.
        /// </summary>
        private string ConvertRoomId(int roomId)
        {
            switch (roomId)
            {
                case 1:
                    return "50.000$";
                case 2:
                    return "100.000$";
                case 3:
                    return "200.000$";
                case 4:
                    return "10.000$";
                case 5:
                    return "500.000$";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Fades the chip in while it makes one 10-unit jump to toPos, then snaps it to newPos.
        /// </summary>
        private IEnumerator IeJumpChip(GameObject chipObj, Vector3 toPos, Vector3 newPos, float dur)
        {
            StartCoroutine(Utils.FadeIn(chipObj.GetComponent<Image>(), dur));
            yield return chipObj.transform.DOLocalJump(toPos, 10f, 1, dur).WaitForCompletion();
            chipObj.transform.localPosition = newPos;
        }

        /// <summary>
        /// Moves one pot-style chip stack showing the amount from fromPos to toPos with an InBack
        /// ease, then returns it to the pool. A chip of zero or less shows nothing.
        /// </summary>
        public IEnumerator IeMoveChipOne(Transform parent, long chip, Vector3 fromPos, Vector3 toPos, float scale, float duration)
        {
            if(chip <= 0)
                yield break;
            var chipPlayer = GetChipPlayer();
            var trans = chipPlayer.transform;
            trans.SetParent(parent);
            trans.localPosition = fromPos;
            trans.localScale = new Vector3(scale,scale,1);
            chipPlayer.GetComponent<CardGameChip>().Show(chip);
            StartCoroutine(chipPlayer.GetComponent<CardGameChip>().FadeIn(duration));
            yield return trans.DOLocalMove(toPos, duration).SetEase(Ease.InBack).WaitForCompletion();
            chipPlayer.SetActive(false);
        }
        /// <summary>
        /// Builds a pile of chipNum chips in three columns just below toPos, starting a new chip
        /// every duration / chipNum seconds. With 12 chips: 1–5 go to the centre at heights 5–25,
        /// 6–9 go 30 to the left at 10–25 (num − 12/3), and 10–12 go 30 to the right at 10–20 (num
        /// − 2·12/3). After 1.5 × duration all chips return to the pool.
        /// </summary>
        public IEnumerator IeMoveChip(Transform parent, Vector3 fromPos, Vector3 toPos, float duration, int chipNum = MaxChip)
        {
            SoundManager.Instance.PlayRaiseAll();
            var listChip = new List<GameObject>();
            var num = 0;
            var centreTopY = 0f;
            toPos.y -= 60;
            while (num < chipNum)
            {
                num++;
                float xAxis, yAxis;
                if (num <= 5 * chipNum / MaxChip)
                {
                    xAxis = toPos.x;
                    yAxis = toPos.y + num * 5;
                    centreTopY = yAxis;
                }
                else if (num <= 9 * chipNum / MaxChip)
                {
                    xAxis = toPos.x - 30;
                    yAxis = toPos.y + (num - chipNum / 3) * 5;
                }
                else
                {
                    xAxis = toPos.x + 30;
                    yAxis = toPos.y + (num - 2 * chipNum / 3) * 5;
                }
                var chipObj = GetChipObj();
                listChip.Add(chipObj);
                chipObj.SetActive(true);
                chipObj.transform.SetParent(parent);
                chipObj.transform.localPosition = fromPos;
                chipObj.transform.localScale = Vector3.one;
                // Every chip first jumps to the top of the centre column, held in centreTopY, and is
                // then snapped to its own column slot. Chips in the side columns reuse the last
                // centre height.
                StartCoroutine(IeJumpChip(chipObj, new Vector3(toPos.x, centreTopY), new Vector3(xAxis, yAxis),
                    duration));
                yield return new WaitForSeconds(duration / chipNum);
            }
            yield return new WaitForSeconds(1.5f * duration);
            foreach (var g in listChip)
                g.SetActive(false);
        }

        /// <summary>
        /// Starts each betting seat's own sweep 0.1 s apart, then after one second returns every
        /// table chip to the pool.
        /// </summary>
        private IEnumerator MoveChipToPot()
        {
            foreach (var player in PlayerManagers)
                if (player.AccountId > 0 && player.BetInRound > 0)
                {
                    yield return new WaitForSeconds(.1f);
                    StartCoroutine(player.MoveChipToPot());
                }

            yield return new WaitForSeconds(1f);
            foreach (var go in PoolChipObj)
                go.SetActive(false);
        }

        /// <summary>
        /// After one second clears action effects on occupied seats, except all-in seats, which
        /// keep their marker.
        /// </summary>
        private IEnumerator HideEffectTimeOut()
        {
            yield return new WaitForSeconds(1f);
            foreach (var player in PlayerManagers)
                if (player.AccountId > 0 && !player.IsAllin)
                    player.HideEffect();
        }

        /// <summary>
        /// Clears effects and bet chips on every occupied seat before the showdown.
        /// </summary>
        private void HideEffect()
        {
            foreach (var manager in PlayerManagers)
                if (manager.AccountId > 0)
                {
                    manager.HideEffect();
                    manager.ShowChip(0);
                }
        }
        #endregion

        #region TourPoker

        /// <summary>
        /// Marks the first matching seat as having asked to leave.
        /// </summary>
        public void PlayerRegisterLeave(long accountId)
        {
            foreach (var tourPokerPlayerManager in PlayerManagers)
            {
                if (tourPokerPlayerManager.AccountId == accountId)
                {
                    tourPokerPlayerManager.ShowLeaveRoom(true);
                    break;
                }
            }
        }

        /// <summary>
        /// Takes the blinds from each seat and sets the pot to their total, replacing the old
        /// value. Blinds of 50 and 100 give a pot of 150.
        /// </summary>
        public void PlayerBlind(List<PokerBlindAction> results)
        {
            foreach (var pokerBlindAction in results)
            {
                PlayerManagers.Find(p => p.AccountId == pokerBlindAction.AccountID).SubCoin(pokerBlindAction.Chips);
            }
            Session.TempPot = results.Sum(x => x.Chips);
            StartCoroutine(ShowChipPot());
        }

        /// <summary>
        /// Each listed seat runs its own ante animation.
        /// </summary>
        public void TaxAnt(List<PokerBlindAction> results)
        {
            foreach (var pokerBlindAction in results)
            {
                StartCoroutine(PlayerManagers.Find(p => p.AccountId == pokerBlindAction.AccountID).TaxAnt(pokerBlindAction.Chips));
            }
        }

        /// <summary>
        /// Starts the choose-the-dealer animation and shows the timer on the local seat for the
        /// interval.
        /// </summary>
        public void Division(int interval, GameSession session)
        {
            Session = session;
            StartCoroutine(ChooseDealer(session));
            ShowTimer(_myPlayer.AccountId, interval);
        }

        /// <summary>
        /// Deals one face-up card to each playing seat, slots 3 down to 0 and then the last slot
        /// down to 4 (3, 2, 1, 0, 5, 4 for six slots). After a pause it moves the dealer button
        /// from (0, 185) to the dealer and sends every occupied seat's card back to the deck.
        /// </summary>
        private IEnumerator ChooseDealer(GameSession session)
        {
            CardGameBackgroundManager.Instance.OnSlpitCardPhare1();
            yield return new WaitForSeconds(0.2f);
            for (var i = 3; i >= 0; i--)
            {
                var player = session.Players.Find(x => x.AccountId == PlayerManagers[i].AccountId && x.PlayerStatus == PlayerStatus.Playing);
                if (player != null)
                {
                   StartCoroutine( i == 0 ? 
                       MoveCardToChooseDealer(player.Cards[0].OrdinalValue, i, 1.3f, -360, .5f) : 
                       MoveCardToChooseDealer(player.Cards[0].OrdinalValue, i, 0.49f, -360, .5f));
                    CardGameBackgroundManager.Instance.OnSlpitCardPhare2();
                    yield return new WaitForSeconds(0.2f);
                }
            }
            for (var i = PlayerManagers.Count - 1; i > 3; i--)
            {
                var player = session.Players.Find(x => x.AccountId == PlayerManagers[i].AccountId && x.PlayerStatus == PlayerStatus.Playing);
                if (player != null)
                {
                    StartCoroutine(MoveCardToChooseDealer(player.Cards[0].OrdinalValue, i, 0.49f, -360, .5f));
                    CardGameBackgroundManager.Instance.OnSlpitCardPhare2();
                    yield return new WaitForSeconds(0.2f);
                }
            }
            yield return new WaitForSeconds(.2f);
            CardGameBackgroundManager.Instance.OnIdle();
            yield return new WaitForSeconds(1.5f);
            for (var index = 0; index < PlayerManagers.Count; index++)
            {
                if (PlayerManagers[index].AccountId == session.Dealer)
                    StartCoroutine(IeMoveDealerToPlayer(new Vector3(0, 185, 0), index, .5f));
                PlayerManagers[index].HideCardDealer();
                if(PlayerManagers[index].AccountId > 0)
                    StartCoroutine(IeMoveCardToDealer(index, .5f));
            } 
        }

        /// <summary>
        /// Flies the card in, hides it, then lets the seat show the card value itself.
        /// </summary>
        private IEnumerator MoveCardToChooseDealer(int cardValue, int i, float scale, float zRotation, float dur)
        {
            yield return StartCoroutine(IeFlyCardNHide(ConvertPos(i), scale, zRotation, dur));
            StartCoroutine(PlayerManagers[i].ShowCardDealer(cardValue));
        } 
        /// <summary>
        /// The local player only gets a notice; for anyone else the first matching seat and its
        /// rank are cleared.
        /// </summary>
        public void PlayerJoinAnotherTable(long accountId)
        {
            if (accountId == _myPlayer.AccountId)
            {
                FlashMessage.ShowMessage("Bạn đã được chuyển sang bàn khác", 3);
                return;
            }
            foreach (var tourPokerPlayerManager in PlayerManagers)
            {
                if (tourPokerPlayerManager.AccountId == accountId)
                {
                    tourPokerPlayerManager.Init();
                    tourPokerPlayerManager.DisableRank();
                    break;
                }
            }
        }

        /// <summary>
        /// Nothing moves when the new dealer has no seat here.
        /// </summary>
        public void ChangeDealer(long olderDealer, long dealer)
        {
            // The button flies from the old dealer's seat, or starts at the new one when the old
            // dealer has left.
            var olderPlayer = PlayerManagers.Find(p =>p.AccountId == olderDealer);
            for (int i = 0; i < PlayerManagers.Count; i++)
            {
                if (PlayerManagers[i].AccountId == dealer)
                {
                    StartCoroutine(IeMoveDealerToPlayer((olderPlayer != null ? olderPlayer : PlayerManagers[i]).transform.localPosition, 
                        i, .5f));
                    break;
                }
            }
        }

        /// <summary>
        /// Coroutine: plays the jackpot sound and shows the prize for five seconds.
        /// </summary>
        public IEnumerator WinJackPot(PokerJackpot jackpot)
        {
            SoundManager.Instance.PlayJackpot();
            WinJackpotEff.SetActive(true);
            TxtPrizeJackpot.text = Utils.NumberGroup(jackpot.prizeValue);
            yield return new WaitForSeconds(5f);
            WinJackpotEff.SetActive(false);
        }

        public void TourPaused(int remainTime)
        {

        }

        /// <summary>
        /// Asks for this table's ranks; the reply goes to MapRankingPlayer.
        /// </summary>
        private void GetTableRank()
        {
            GameManager.Instance.Connector.GetPokerTableRanks(Session.TournamentID, Session.UniqueSessionID, MapRankingPlayer);
        }

        /// <summary>
        /// An empty or missing reply leaves ranks as they are; occupied seats absent from a
        /// non-empty reply get rank 0.
        /// </summary>
        private void MapRankingPlayer(List<Ranking> ranksData)
        {
            if(ranksData ==null || ranksData.Count == 0)
                return;
            foreach (var player in PlayerManagers)
            {
                if(player.AccountId <= 0)
                    continue;
                if (ranksData.Exists(x => x.AccountID == player.AccountId))
                {
                    player.MapRank(ranksData.Find(x => x.AccountID == player.AccountId).Rank);
                }
                else
                    player.MapRank(0);
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true)]
        private void GetJackpot()
        {
            // The reply may arrive after the scene is gone, so the Unity object check on
            // TxtJackpot guards the update.
            GameManager.Instance.Connector.GetJackpotPokerTour(response =>
            {
                if (TxtJackpot)
                {
                    TxtJackpot.GetComponent<TextNumberHelper>().IncreaseTo(response);
                }
            });
        }

        /// <summary>
        /// Sends three info lines to the background. Remaining seconds become minutes with
        /// Math.Round, which rounds halves to even: 150 s gives 2.5 and then 2, 90 s gives 1.5 and
        /// then 2.
        /// </summary>
        public void TourInfo(TournamentInfo info)
        {
            var playerLeft = "Người chơi còn lại: " + info.CurrentAccounts + "/" + info.TotalPlayer;
            var blind = "Blinds: " + info.Level.SmallBlind + "/" + info.Level.BigBlind + " Ante: " + info.Level.Ante;
            var level = "Level: " + info.Level.LevelID + " Time: " + (int) System.Math.Round(info.RemainTime/60f,0) + " min";
            CardGameBackgroundManager.Instance.MappingRoomInfo("#" + Session.GameSessionID,
                playerLeft, blind, level);
        }

        /// <summary>
        /// Top 3 shows the top-three popup; any other rank shows the end-game popup.
        /// </summary>
        public void TourFinished(List<Ranking> rankings)
        {
            PopupTourPokerManager.Instance.SetTopPlayer(rankings);
            if (rankings.Find(x => x.AccountID == _myPlayer.AccountId).Rank <= 3)
            {
                PopupTourPokerManager.Instance.ShowTop3();
            }
            else
            {
                PopupTourPokerManager.Instance.ShowEndGame();
            }
        }

        /// <summary>
        /// Only this one error code is handled: a popup whose command returns to the lobby. Other
        /// codes do nothing.
        /// </summary>
        public void Disconnect(int errorCode)
        {
            if (errorCode == -20017)
            {
                PopupManager.Instance.ShowCommandMessage(
                    "Tài khoản của bạn đang chơi trên thiết bị khác.",
                    PopupTourPokerManager.Instance.BackToLobby);
                return;
            }
        }
        public void ListLastMessages(List<ChatMessage> messages)
        {
            ChatManager.ShowLastMessage(messages);
        }

        /// <summary>
        /// Leaves the table's chat channel when there is one, then resets the chat hub.
        /// </summary>
        public void UnRegisterChat()
        {
            if (!string.IsNullOrEmpty(Session.UniqueSessionID))
                GameManager.Instance.TourChatHub.UnregisterChat(Session.UniqueSessionID);
            GameManager.Instance.TourChatHub.Reset();
        }

        /// <summary>
        /// Every message goes to the chat panel, but world-channel messages get no bubble over a
        /// seat. Messages with the emo marker show as emotions.
        /// </summary>
        public void ReceiveMessage(ChatMessage chatMessage)
        {
            ChatManager.ReceiveMessage(chatMessage);
            if (chatMessage.ChanelId.Equals("tournament_room_world"))
                return;
            foreach (var tourPokerPlayerManager in PlayerManagers)
            {
                if (tourPokerPlayerManager.AccountId == chatMessage.AccountId)
                {
                    if (chatMessage.Content.Contains("_emo_"))
                        tourPokerPlayerManager.ShowEmotion(chatMessage.Content.Replace("_emo_", string.Empty), 3f);
                    else
                        tourPokerPlayerManager.ShowMessage(chatMessage.Content, 3f);
                    break;
                }
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
