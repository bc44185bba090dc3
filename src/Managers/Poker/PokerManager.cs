/*
 * Runs the client side of a six-seat poker table scene. Start wires the UI buttons and joins a
 * room through the hub. After that the hub calls the public handlers (JoinRoom, ChangePhrase,
 * StartActions, FinishActions, PlayerLeave, chat and error callbacks), and they update the seat
 * managers, the community cards and the pot and refund chips. Session and _myPlayer are shared
 * state: JoinRoom must set them before the other handlers run, because most handlers read
 * _myPlayer. The local player sits at seat index 0, and other server positions are rotated onto
 * local seats by ConvertPosFromServer. Cards, chips and the dealer button are pooled objects
 * animated by DOTween coroutines. Outgoing actions go to the hub tagged with the room's min bet
 * and money type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Connection.GameHubs;
using Assets.Scripts.Managers.CommonCardGame;
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Managers.Lobby;
using Assets.Scripts.Managers.Lobby.Common;
using Assets.Scripts.Managers.PokerTournament.Chat;
using Assets.Scripts.Models.Account;
using Assets.Scripts.Models.Chat;
using Assets.Scripts.Models.Enums;
using Assets.Scripts.Models.PokerTournament;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Poker
{
	public class PokerManager : BSingleton<PokerManager>
	{
		/// <summary>
		/// Default number of chip sprites flown by IeMoveChip. It is also the divisor IeMoveChip
		/// uses to split chips into three stacks.
		/// </summary>
		private const int MaxChip = 12;
		[HideInInspector]
		public PokerHub Hub;
		public Transform PopupTrans;
		public GameObject PanelPlayers;
		public GameObject FullHouseEff;
		public GameObject FourOfAKindEff;
		public GameObject StraightFlushEff;
		public GameObject FlushEff;
		public GameObject StraightEff;
		public GameObject RankEffect;
		public GameObject WinJackpotEff;
		public GameObject PanelGuide;
		public GameObject PanelOption;
		public Text TxtRank;
		public Text TxtPrizeJackpot;
		public Text TxtJackpot;
		public Button BtnChat;
		public Button BtnBack;
		public Button BtnGuide;
		public Button BtnOption;
		public Button BtnStand;
		public Button BtnSoundOn;
		public Button BtnSoundOff;
		public Button BtnDailyRank;
		public Button BtnJackpot;
		public Button BtnBuyChip;
		/// <summary>
		/// Indexed by local seat, with index 0 for the local player. MappingPlayer's list of blank
		/// seats and ConvertPos both cover only indices 0 to 5.
		/// </summary>
		public List<PokerPlayerManager> PlayerManagers;
		public FlashMessageManager FlashMessage;
		public PokerButtonManager ButtonManager;
		public PokerCommunityCard CommunityCardManager;
		public PokerProfileManager PokerProfileManager;
		public DailyRankManager DailyRankManager;
		public TourPokerChatManager ChatManager;
		public JackpotHistoryManager JackpotHistoryManager;
		[SerializeField]
		public List<Sprite> CardSprites;
		[SerializeField]
		public Sprite CardHideSprite;
		/// <summary>
		/// Pooled card sprites. An entry counts as free while it is inactive, and GetCardObj adds a
		/// new one when none is free.
		/// </summary>
		[HideInInspector]
		public List<GameObject> PoolCardObj;
		[HideInInspector]
		public List<GameObject> PoolChipObj;
		[HideInInspector]
		public List<GameObject> PoolChipPlayer;
		public GameObject CardTemp;
		public GameObject ChipTemp;
		public GameObject DealerTemp;
		/// <summary>
		/// Shows the running pot. Its GameObject is also the template that GetChipPlayer clones
		/// into PoolChipPlayer.
		/// </summary>
		public CardGameChip ChipPot;
		/// <summary>
		/// Fixed set of refund chip displays. ShowResult fills at most Count of them, in sorted
		/// player order.
		/// </summary>
		public List<CardGameChip> ChipRefunds;
		/// <summary>
		/// Null until JoinRoom finds this account among the session players. MappingPlayer replaces
		/// it with each new session snapshot.
		/// </summary>
		private PlayerModel _myPlayer;
		public GameSession Session;
		private AccountModel _accountInfo;
		/// <summary>
		/// Half-time countdown coroutine. StartActions replaces it and FinishActions stops it, so
		/// only the current turn's cue can fire.
		/// </summary>
		private Coroutine _coInvite;
		private Coroutine _coFakeTimer;
		/// <summary>
		/// First set from the room type enum value in Start, then overwritten with Session.MinBet
		/// in JoinRoom. Every hub request carries it.
		/// </summary>
		private int _minBet;
		private byte _moneyType;

		private void Start()
		{
			PopupManager.Instance.SetContainer(PopupTrans);
			GameManager.Instance.UserState = EUserState.InGame;
			_accountInfo = GameManager.AccountInfo;
			Hub = GameManager.Instance.PokerHub;
			// Registers this manager as the hub's listener before JoinRoom is sent, so the join
			// response has a receiver.
			Hub.ClientListener(this);
			GameManager.Instance.TourChatHub.Init();
			GameManager.Instance.TourChatHub.ClientListener();
			// The room type enum's numeric value is used directly as the min bet, and the money
			// type enum value as a byte.
			_minBet = (int)GameManager.Instance.PokerRoomType;
			_moneyType = (byte)GameManager.Instance.PokerMoneyType;
			Hub.JoinRoom(_minBet, _moneyType);
			BtnBack.onClick.AddListener(() =>
			{
				PanelOption.SetActive(false);
				Hub.LeaveGame(_minBet, _moneyType);
			});
			BtnBuyChip.onClick.AddListener(() =>
			{
				ShowBuyChip(1);
			});
			BtnGuide.onClick.AddListener(ShowGuide);
			BtnOption.onClick.AddListener(ShowOption);
			Utils.Disable(BtnStand);
			BtnSoundOn.onClick.AddListener(() => { TurnSound(true); });
			BtnSoundOff.onClick.AddListener(() => { TurnSound(false); });
			SoundManager.Instance.StopMusic();
			// Exactly one of the two sound buttons is active. When the saved "isSoundOn" value is
			// "1", BtnSoundOff is the one shown.
			BtnSoundOn.gameObject.SetActive(PlayerPrefs.GetString("isSoundOn") != "1");
			BtnSoundOff.gameObject.SetActive(PlayerPrefs.GetString("isSoundOn") == "1");
			// Toggles the daily rank panel by its current visibility instead of keeping a separate
			// flag.
			BtnDailyRank.onClick.AddListener(() =>
			{
				if (!DailyRankManager.gameObject.activeInHierarchy)
					DailyRankManager.Show();
				else
					DailyRankManager.Hide();
			});
			BtnJackpot.onClick.AddListener(ShowJackpot);
			BtnChat.onClick.AddListener(() => ChatManager.gameObject.SetActive(!ChatManager.gameObject.activeSelf));
		}

		private void OnEnable()
		{
			// Polls the jackpot 2 s after enabling and then every 30 s. The call is by method
			// name, so renaming GetJackpot breaks it silently.
			InvokeRepeating("GetJackpot", 2f, 30f);
			// This subscription is removed in OnDisable. That keeps the static event from calling
			// a disabled or destroyed manager.
			HeaderManager.OnChangeMusic += HandleSound;
		}

		private void OnDisable()
		{
			CancelInvoke("GetJackpot");
			HeaderManager.OnChangeMusic -= HandleSound;
		}

		/// <summary>
		/// Type 0 is the first buy-in. ShowBuyChip then starts from zero chips and passes
		/// BackToLobby to the buy-chip dialog.
		/// </summary>
		public void PlayerJoinGame()
		{
			ShowBuyChip(0);
		}

		/// <summary>
		/// Called with the room state. Session and _myPlayer must be set before Init, because
		/// MappingPlayer rotates seats by _myPlayer.Position. The session's players must include
		/// this account, or the _myPlayer reads below fail.
		/// </summary>
		public void JoinRoom(GameSession session, PokerTimer timer)
		{
			SoundManager.Instance.PlayJoinRoom();
			FlashMessage.Hide();
			Session = session;
			_myPlayer = Session.Players.Find(player => player.AccountId == _accountInfo.AccountID);
			_minBet = Session.MinBet;
			CardGameBackgroundManager.Instance.SetBackGround(false);
			BuyChipManager.Instance.Hide();
			// Buying chips is allowed only while the local player is not in a hand.
			Utils.EnableWithSprite(BtnBuyChip, _myPlayer.PlayerStatus != PlayerStatus.Playing);
			Init();
			if (!string.IsNullOrEmpty(Session.UniqueSessionID))
				ChatManager.SetChanel(Session.UniqueSessionID);
			// Joining a hand already past Waiting restores the pot, the dealt community cards and
			// each seat's card backs or own cards.
			if (Session.Phrase >= PokerPhrases.PreFlop)
			{
				ChipPot.Show(Session.TempPot);
				CommunityCardManager.ShowComCards(Session.CommunityCards);
				FakeCardsPlayer(Session.Players);
				FlashMessage.Hide();
			}
		}

		private void MappingRoomInfo()
		{
			// The stake shows the min bet and twice that amount, for example 500 and 1000.
			var roomName = "Bàn: " + Session.Name;
			var tableValue = "Mệnh giá: " + Utils.NumberShort(_minBet) + "/" + Utils.NumberShort(2 * _minBet);
			var roomId = "#" + Session.GameSessionID;
			CardGameBackgroundManager.Instance.MappingRoomInfo(roomName, tableValue, roomId, string.Empty);
		}

		/// <summary>
		/// Updates only the first seat with a matching account. It also keeps _myPlayer.Chips in
		/// step, because ShowBuyChip and other logic read the local model.
		/// </summary>
		public void UpdateChips(long accountId, long chip)
		{
			foreach (var player in PlayerManagers.Where(player => player.AccountId == accountId))
			{
				player.UpdateCoin(chip);
				break;
			}
			if (_myPlayer.AccountId == accountId)
				_myPlayer.Chips = chip;
		}

		private void ShowGuide()
		{
			PanelGuide.SetActive(!PanelGuide.activeInHierarchy);
		}

		private void ShowOption()
		{
			SoundManager.Instance.PlayMenuClick();
			PanelOption.SetActive(!PanelOption.activeInHierarchy);
		}

		/// <summary>
		/// Works out the buy-in range in the room's currency. Type 0 starts from zero chips with a
		/// minimum of 20 min bets. Type 1 tops up to 20 min bets, or asks for at least 2 min bets
		/// if the player already has that much. The maximum is capped by both 200 min bets and the
		/// balance, each less chips already held. Example: min bet 100, 1500 chips held, balance
		/// 10000 gives min 500 and max min(18500, 8500) = 8500. Holding 19900 gives max 100, which
		/// is below min 200, so only the message shows.
		/// </summary>
		public void ShowBuyChip(byte type)
		{
			var balance = GameManager.Instance.PokerMoneyType == EMoneyType.Chip ? _accountInfo.CoinBalance : _accountInfo.GoldBalance;
			var chipNow = type == 0 ? 0 : PlayerManagers.Find(x => x.AccountId == _myPlayer.AccountId).Chip;
			var minChip = type == 0 ? 20 * _minBet : chipNow < 20 * _minBet ? 20 * _minBet - chipNow : 2 * _minBet;
			var maxChip = Math.Min(200 * _minBet - chipNow, balance - chipNow);
			if (maxChip < minChip)
			{
				FlashMessage.ShowMessage("Bạn không thể mang thêm chip", 3);
				return;
			}
			if (type == 0)
				BuyChipManager.Instance.Init(_minBet, _moneyType, (int)minChip, maxChip, balance, type, BackToLobby);
			else
				BuyChipManager.Instance.Init(_minBet, _moneyType, (int)minChip, maxChip, balance, type);
		}

		/// <summary>
		/// Resets the table for a new session snapshot. It clears every seat, hides all pooled
		/// cards and chips and the refund displays, then rebuilds seats and room info from Session.
		/// </summary>
		public void Init()
		{
			foreach (var player in PlayerManagers)
				player.Init();
			foreach (var obj in PoolCardObj)
				obj.SetActive(false);
			foreach (var obj in PoolChipObj)
				obj.SetActive(false);
			foreach (var obj in PoolChipPlayer)
				obj.SetActive(false);
			foreach (var obj in ChipRefunds)
				obj.Hide();
			MappingPlayer(Session.Players);
			MappingRoomInfo();
			HideSpecialCard();
			WinJackpotEff.SetActive(false);
			CommunityCardManager.Init();
			ButtonManager.DisableButton();
			// Stops the previous countdown so two timers never write to the flash message at once.
			if (_coFakeTimer != null)
				StopCoroutine(_coFakeTimer);
			// In the fake state, seats 1 and up get placeholders and a countdown shows. Otherwise
			// a waiting message is chosen by whether more than one player is seated.
			if (Session.IsFake)
			{
				_coFakeTimer = StartCoroutine(FakeTimer(Session.RemainTime));
				FakePlayer();
			}
			else
				FlashMessage.ShowMessageNotHide(Session.Players.Count > 1 ? "CHỜ VÁN MỚI" : "CHỜ NGƯỜI CHƠI");
			// The Dealer > 0 check keeps a zero dealer id from matching an empty seat whose
			// AccountId is also 0.
			var dealerPlayer = PlayerManagers.Find(p => p.AccountId == Session.Dealer && Session.Dealer > 0);
			if (dealerPlayer != null)
				dealerPlayer.ShowDealer(true);
		}

		/// <summary>
		/// Loads the lobby scene, restarts the music stopped in Start and resets the tournament
		/// chat hub.
		/// </summary>
		public void BackToLobby()
		{
			SoundManager.Instance.PlayLeaveRoom();
			PopupManager.Instance.LoadScene("LobbyScene");
			SoundManager.Instance.PlayMusic();
			GameManager.Instance.TourChatHub.Reset();
		}

		/// <summary>
		/// Updates the message once per second. For example, time 3 shows 3, 2 and 1, then hides
		/// the message after about 3 s. A time of zero or less hides it at once.
		/// </summary>
		private IEnumerator FakeTimer(int time)
		{
			while (time > 0)
			{
				FlashMessage.ShowMessageNotEffect("CHỜ GIẢI ĐẤU DIỄN RA: " + Utils.SecondToDateTime(time));
				time--;
				yield return new WaitForSeconds(1);
			}
			FlashMessage.Hide();
		}
        
		/// <summary>
		/// Returns the first inactive pooled card. A new instance starts inactive, so the caller
		/// must activate it; activation is what marks it as in use.
		/// </summary>
		public GameObject GetCardObj()
		{
			foreach (var obj in PoolCardObj)
			{
				if (!obj.activeSelf)
					return obj;
			}
			var cardObj = Instantiate(CardTemp);
			cardObj.SetActive(false);
			PoolCardObj.Add(cardObj);
			return cardObj;
		}
        
		public GameObject GetChipObj()
		{
			foreach (var obj in PoolChipObj)
			{
				if (!obj.activeSelf)
					return obj;
			}
			var chipObj = Instantiate(ChipTemp);
			chipObj.SetActive(false);
			PoolChipObj.Add(chipObj);
			return chipObj;
		}
        
		/// <summary>
		/// Grows its pool by cloning ChipPot, so each flying chip has the same CardGameChip
		/// component as the pot.
		/// </summary>
		public GameObject GetChipPlayer()
		{
			foreach (var obj in PoolChipPlayer)
			{
				if (!obj.activeSelf)
					return obj;
			}
			var chipPlayer = Instantiate(ChipPot.gameObject);
			chipPlayer.SetActive(false);
			PoolChipPlayer.Add(chipPlayer);
			return chipPlayer;
		}

		/// <summary>
		/// The given account's seat gets the timer and every other seat's timer is hidden. An id of
		/// zero or less hides all of them.
		/// </summary>
		private void ShowTimer(long accountId, int time)
		{
			foreach (var player in PlayerManagers)
			{
				if (accountId > 0 && player.AccountId == accountId)
				{
					player.ShowTimer(time);
				}
				else
				{
					player.HideTimer();
				}
			}
		}

		/// <summary>
		/// Rebuilds card visuals when joining mid-hand. Skips anyone not playing or without a seat.
		/// Other seats get face-down cards, or are dimmed if they folded. The local seat shows its
		/// real cards unless folded.
		/// </summary>
		private void FakeCardsPlayer(List<PlayerModel> players)
		{
			foreach (var player in players)
			{
				if (player.PlayerStatus != PlayerStatus.Playing || player.Position < 0)
					continue;
				if (player.AccountId != _myPlayer.AccountId)
				{					
					var i = ConvertPosFromServer(player.Position, _myPlayer.Position);
					if (!player.IsFold)
					{					
						PlayerManagers[i].ShowOtherPlayerCard();
					}
					else
					{
						PlayerManagers[i].BlearPlayer(true);
					}
				}
				else
				{
					if (!player.IsFold)
						PlayerManagers[0].ShowCard(player.Cards);
				}
			}
		}

		public void UpdateConnectionStatus(PokerPlayerStatus playerStatus)
		{
			foreach (var player in PlayerManagers)
			{
				if (player.AccountId != playerStatus.Id) continue;
				player.ShowDisconnected(playerStatus.Status == ConnectionStatus.Disconnected);
				break;
			}
		}

		/// <summary>
		/// Updates only the matching seat's refund and chips. The pot argument is not used here.
		/// </summary>
		public void Refund(long accountId, long amount, long chips, long pot)
		{
			foreach (var player in PlayerManagers)
			{
				if (player.AccountId != accountId) continue;
				player.Refund(amount, chips);
				break;
			}
		}
        
		/// <summary>
		/// Applies a phase change in a fixed order. For active betting phases it remaps seats
		/// first. At Waiting it checks whether a top-up is needed. When leaving a betting round it
		/// sweeps bets into the pot. Last come the visuals for the phase itself.
		/// </summary>
		public void ChangePhrase(int time, GameSession session)
		{
			Session = session;
			CardGameBackgroundManager.Instance.MappingRoomInfo(string.Empty, string.Empty,"#" + Session.GameSessionID, string.Empty);
			var comCards = Session.CommunityCards;
			// Strictly between Waiting and Showdown: refresh seats and auto-action options, clear
			// action labels after 1 s, and lock buying while the local player is still in the
			// hand.
			if (Session.Phrase < PokerPhrases.Showdown && Session.Phrase > PokerPhrases.Waiting)
			{
				MappingPlayer(Session.Players);
				ButtonManager.ShowAuto(_myPlayer.AutoList, _myPlayer.Auto);
				StartCoroutine(HideEffectTimeOut());
				if (_myPlayer.PlayerStatus == PlayerStatus.Playing && !_myPlayer.IsFold)
				{
					Utils.DisableWithSprite(BtnBuyChip);
					BuyChipManager.Instance.Hide();
				}
			}
			var chipMe = PlayerManagers.Find(x => x.AccountId == _myPlayer.AccountId).Chip;
			// Offers a top-up only when the player holds less than the big blind and the balance
			// covers the gap, and only if auto-buy is off. Example: big blind 200, 50 chips held,
			// balance 150: 150 >= 150, so the dialog opens.
			if (Session.Phrase == PokerPhrases.Waiting && chipMe < Session.BigBlind)
			{
				// The balance of the room's currency, as ShowBuyChip uses.
				var accountMe = Session.Players.Find(x => x.AccountId == _myPlayer.AccountId).Account;
				var coinMe = GameManager.Instance.PokerMoneyType == EMoneyType.Chip ? accountMe.CoinBalance : accountMe.GoldBalance;
				if (coinMe >= Session.BigBlind - chipMe && !BuyChipManager.Instance.IsAuto)
					ShowBuyChip(1);
			}
			// From Flop through Showdown, each seat's round bet flies to the pot. The pot total
			// appears 0.5 s later, after the staggered sweeps have started.
			if (Session.Phrase > PokerPhrases.PreFlop && Session.Phrase <= PokerPhrases.Showdown)
			{
				StartCoroutine(MoveChipToPot());
				StartCoroutine(ShowChipPot());
			}
			switch (Session.Phrase)
			{
				case PokerPhrases.Waiting:
					// Waiting resets the table, re-enables buying and puts the countdown on the
					// dealer's seat.
					Init();
					Utils.EnableWithSprite(BtnBuyChip);
					ShowTimer(Session.Dealer, time);
					break;
				case PokerPhrases.PreFlop:
					// PreFlop clears the last hand's rank effect, community cards and pot, then
					// runs the deal animation.
					HideSpecialCard();
					FlashMessage.Hide();
					CommunityCardManager.Init();
					ChipPot.Hide();
					StartCoroutine(SlpitCard(Session.Players));
					break;
				case PokerPhrases.Flop:
					// Flop, Turn and River make the same call. CommunityCardManager works out what
					// to flip from the session's card list.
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
		/// Plays the end of a hand in order. First it reveals the hands and places refund chips.
		/// After 0.6 s it reveals the board, and after another 0.6 s it marks the losers. Winners
		/// are then shown one at a time, 3 s each. Finally any leftover refund chips are flown to
		/// their owners. players.Sort uses PlayerModel's own ordering, which sets both the refund
		/// slot order and the winner order.
		/// </summary>
		private IEnumerator ShowResult(List<PlayerModel> players, List<Card> comCards, List<long> playerWins)
		{
			players.Sort();
			yield return new WaitForSeconds(1f);
			HideEffect();
			var countChip = 0;
			foreach (var player in players)
			{
				foreach (var playerManager in PlayerManagers)
				{
					if (playerManager.AccountId != player.AccountId) continue;
					if (!player.IsFold)
						playerManager.FlipCard(player.Cards);
					// Refund displays are handed out in sorted order until ChipRefunds runs out.
					// Any later refunds get no chip display.
					if (player.Result.Refund > 0  && countChip < ChipRefunds.Count)
					{
						ChipRefunds[countChip].Show(player.AccountId, player.Result.Refund);
						countChip++;
					}
				}
			}
			yield return new WaitForSeconds(0.6f);
			CommunityCardManager.FlipCommunityCards(comCards);
			yield return new WaitForSeconds(0.6f);
			foreach (var player in players)
			{
				foreach (var playerManager in PlayerManagers)
				{
					if (playerManager.AccountId != player.AccountId) continue;
					// A seat is shown as losing only if its revenue is negative, it is not in the
					// winner list and it did not fold.
					if (player.Result.Revenue >= 0 || playerWins.Contains(player.AccountId) || player.IsFold)
						continue;
					playerManager.UpdateCoin(player.Chips);
					playerManager.ShowLose();
				}
			}
			foreach (var player in players)
			{
				// Find returns 0 for a player who is not a winner. The winnerId == 0 check below
				// uses that to skip them.
				var winnerId = playerWins.Find(x => x == player.AccountId);
				if (winnerId == _myPlayer.AccountId)
					SoundManager.Instance.PlaySmallPotWin();
				if (player.PlayerStatus != PlayerStatus.Playing || winnerId == 0) continue;
				foreach (var playerManager in PlayerManagers)
				{
					if (playerManager.AccountId != winnerId) continue;
					// The last CardValues entry is highlighted on the board. The entry before it
					// is highlighted on the winner's own cards only when the last entry is
					// non-empty. So CardValues needs at least one entry, and two when the last one
					// has cards.
					if (player.BestHandInfo.CardValues[player.BestHandInfo.CardValues.Count - 1].Count > 0)
						playerManager.ShowCardResult(player.BestHandInfo.CardValues[player.BestHandInfo.CardValues.Count - 2]);
					CommunityCardManager.ShowRank(player.BestHandInfo.CardValues[player.BestHandInfo.CardValues.Count - 1]);
					ShowSpecialCard(player.BestHandInfo.Name);
					playerManager.ShowWin(player.Result.Refund);
					var chipRefund = ChipRefunds.Find(x => x.AccountId == winnerId);
					if (chipRefund != null)
					{
						// Moves the chips from just left of the refund display to the winner's
						// seat and waits for the flight. Only then does it hide the display and
						// update the seat's chips.
						yield return StartCoroutine(IeMoveChip(playerManager.transform.parent, new Vector3(chipRefund.BasePosition.x - 40, chipRefund.BasePosition.y), playerManager.transform.localPosition, 0.5f, MaxChip));
						chipRefund.Hide();
					}
					playerManager.UpdateCoin(player.Chips);
					yield return new WaitForSeconds(3f);
					break;
				}
			}
			// Any refund display still holding a non-zero account flies its chips to that player's
			// seat, one after another.
			foreach (var chipRefund in ChipRefunds)
			{
				if (chipRefund.AccountId == 0)
					continue;
				foreach (var player in PlayerManagers)
				{
					if (player.AccountId <= 0 || player.AccountId != chipRefund.AccountId) continue;
					yield return StartCoroutine(IeMoveChip(player.transform.parent, new Vector3(chipRefund.BasePosition.x - 40, chipRefund.BasePosition.y), player.transform.localPosition, 0.5f, MaxChip));
					chipRefund.Hide();
				}
			}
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
		/// Hides every rank effect first so only one shows. The lower ranks share RankEffect with a
		/// caption. Straight and above have their own effects, and royal flush reuses the straight
		/// flush effect.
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
		/// Fills seats from a session snapshot. Each seat starts as free, and seats left unclaimed
		/// are reset at the end. The local account always takes seat 0. Others are rotated by
		/// _myPlayer.Position, so if the local player comes later in the list, the position from
		/// the previous snapshot is used. Card backs for others show only between PreFlop and
		/// Showdown for players who are in the hand and not folded.
		/// </summary>
		private void MappingPlayer(List<PlayerModel> playerModels)
		{
			List<int> blankPlayerPos = new List<int>() {0, 1, 2, 3, 4, 5};
			foreach (var player in playerModels)
			{
				if (player.AccountId == _accountInfo.AccountID)
				{
					_myPlayer = player;
					blankPlayerPos.Remove(0);
					PlayerManagers[0].SetPlayerInfo(player, true);
					PlayerManagers[0].BlearPlayer(player.PlayerStatus == PlayerStatus.Waiting || player.IsFold);
					if (player.IsAllIn && Session.Phrase > PokerPhrases.Waiting)
						PlayerManagers[0].ShowAllin();
					continue;
				}
				var i = ConvertPosFromServer(player.Position, _myPlayer.Position);								
				blankPlayerPos.Remove(i);
				PlayerManagers[i].SetPlayerInfo(player);
				PlayerManagers[i].BlearPlayer(player.PlayerStatus == PlayerStatus.Waiting || player.IsFold);
				if (player.PlayerStatus == PlayerStatus.Playing && Session.Phrase > PokerPhrases.PreFlop && Session.Phrase < PokerPhrases.Showdown && !player.IsFold)
				{	
					PlayerManagers[i].ShowOtherPlayerCard();
				}
				if (player.IsAllIn && Session.Phrase > PokerPhrases.Waiting)
					PlayerManagers[i].ShowAllin();
			}
			foreach (var i in blankPlayerPos)
			{
				PlayerManagers[i].Init();
			}
		}

		/// <summary>
		/// Gives placeholder players to every seat except the local seat 0.
		/// </summary>
		private void FakePlayer()
		{
			for (var i = 1; i < PlayerManagers.Count; i++)
				PlayerManagers[i].FakePlayer();
		}

		/// <summary>
		/// Places a newcomer by rotating their server position against the local one. Waiting
		/// players are dimmed until they join a hand.
		/// </summary>
		public void PlayerJoinRoom(PlayerModel player)
		{
			var i = ConvertPosFromServer(player.Position, _myPlayer.Position);	
			PlayerManagers[i].SetPlayerInfo(player);
			PlayerManagers[i].BlearPlayer(player.PlayerStatus == PlayerStatus.Waiting);
		}

		/// <summary>
		/// If the local player is the one leaving, one error code shows its message and returns to
		/// the lobby after 3 s. Any other code returns at once. When another player leaves, their
		/// seat is reset and their chat bubble is hidden.
		/// </summary>
		public void PlayerLeave(long accountId, ErrorMessage message)
		{
			if (accountId == _myPlayer.AccountId)
			{
				if (message.c == -30008)
				{
					BuyChipManager.Instance.Hide();
					FlashMessage.ShowMessage(Utils.GetErrorMessage(message.c), 3);
					StartCoroutine(BackToLobbyTimeOut());
				}
				else
				{
					FlashMessage.Hide();
					BackToLobby();
				}
				return;
			}
			foreach (var player in PlayerManagers)
			{
				if (player.AccountId != accountId) continue;
				player.Init();
				player.HideChat();
				break;
			}
		}

		/// <summary>
		/// Starts a turn. It restarts the half-time cue, moves the timer to the acting seat and
		/// clears that seat's last action label. It then disables the action buttons and re-enables
		/// them only when the local player is the one acting.
		/// </summary>
		public void StartActions(int time, PokerState state)
		{
			if (_coInvite != null)
				StopCoroutine(_coInvite);
			_coInvite = StartCoroutine(ShowAniInvite(time, state.Account));
			ShowTimer(state.Account, time);
			foreach (var player in PlayerManagers)
			{
				if (player.AccountId != state.Account) continue;
				player.HideEffect();
				break;
			}
			ButtonManager.DisableButton();
			if (_myPlayer.AccountId == state.Account)
				ButtonManager.ShowAction(state.Actions);
		}

		/// <summary>
		/// Fires at half the turn time; for example, a 10 s turn fires after 5 s. The background
		/// cue plays for everyone, and the countdown sound only on the local player's turn.
		/// </summary>
		private IEnumerator ShowAniInvite(int time, long accountId)
		{
			yield return new WaitForSeconds(((float)time) / 2);
			CardGameBackgroundManager.Instance.OnInvite();
			if (accountId == _myPlayer.AccountId)
			{
				SoundManager.Instance.PlayCountDown();
			}
		}

		/// <summary>
		/// Ends a turn. It cancels the pending half-time cue and refreshes the auto options from
		/// the given player. It then labels the acting seat and hides its timer. When the local
		/// player folds, buying is re-enabled and their cards are dimmed. When another player
		/// folds, that seat's card backs are removed.
		/// </summary>
		public void FinishActions(long accountId, PokerRoundDetail roundDetail, int pot, PlayerModel player)
		{
			if (_coInvite != null)
				StopCoroutine(_coInvite);
			ButtonManager.ShowAuto(player.AutoList, player.Auto);
			for (var j = 0; j < PlayerManagers.Count; j++)
			{
				if (PlayerManagers[j].AccountId != accountId) continue;
				PlayerManagers[j].ShowAction(roundDetail);
				PlayerManagers[j].HideTimer();
				if (_myPlayer.AccountId == accountId)
				{
					ButtonManager.DisableButton();
					if (roundDetail.Action == PokerActions.Fold)
					{
						Utils.EnableWithSprite(BtnBuyChip);
						PlayerManagers[0].BlearCard();
					}
				}
				else
				{
					if (roundDetail.Action == PokerActions.Fold)
						PlayerManagers[j].RemoveOtherPlayerCard(j);
				}
				break;
			}
		}

		/// <summary>
		/// Skips the local seat, whose cards are already face up from the deal.
		/// </summary>
		public void PlayerFlipCards(long accountId, List<Card> cards)
		{
			foreach (var player in PlayerManagers)
			{
				if (player.AccountId != accountId || player.AccountId == _myPlayer.AccountId) continue;
				player.FlipCard(cards);
				break;
			}
		}
        
		public void ShowProfile(ProfileModel profile, AccountModel accountInfo)
		{
			PokerProfileManager.ShowProfile(profile, accountInfo);
		}

		/// <summary>
		/// Rotates a server position 0 to 5 so the local position maps to seat 0. Example: with
		/// local position 2, server position 0 gives seat 2 and server position 5 gives 6 - 5 + 2 =
		/// 3.
		/// </summary>
		private int ConvertPosFromServer(int pos, int myPos)
		{
			return myPos >= pos ? myPos - pos : 6 - pos + myPos;
		}

		/// <summary>
		/// Only the first matching seat shows the message. Text carrying the emoticon marker has
		/// the marker stripped and the rest shown as an emotion for 3 s; any other text shows as a
		/// bubble.
		/// </summary>
		public void RecieveMessage(int accountId, string accountName, string message)
		{
			foreach (var player in PlayerManagers)
			{
				if (player.AccountId != accountId) continue;
				if (message.Contains("__<emoticon>"))
					player.ShowEmotion(message.Replace("__<emoticon>", string.Empty), 3f);
				else
					player.ShowMessage(message, 3f);
				break;
			}
		}

		/// <summary>
		/// Every message goes to the chat panel. Messages on the world tournament channel stop
		/// there and never appear as seat bubbles.
		/// </summary>
		public void ReceiveMessage(ChatMessage message)
		{
			ChatManager.ReceiveMessage(message);
			if (message.ChanelId.Equals("tournament_room_world"))
				return;
			foreach (var player in PlayerManagers)
			{
				if (player.AccountId != message.AccountId) continue;
				if (message.Content.Contains("_emo_"))
					player.ShowEmotion(message.Content.Replace("_emo_", string.Empty), 3f);
				else
					player.ShowMessage(message.Content, 3f);
				break;
			}
		}

		/// <summary>
		/// Turns an error code into feedback. Three codes show fixed texts. Of those, one also
		/// returns to the lobby after 3 s. Another code shows a popup whose confirm button goes to
		/// the lobby. Two codes are ignored. Any other code is shown by its number.
		/// </summary>
		public void ErrorMessage(ErrorMessage error)
		{
			var message = string.Empty;
			switch (error.c)
			{
				case -20000:
					message = "Người chơi không tồn tại";
					StartCoroutine(BackToLobbyTimeOut());
					break;
				case -20017:
					PopupManager.Instance.ShowCommandMessage("Tài khoản của bạn đang chơi trên thiết bị khác.", BackToLobby);
					break;
				case -600:
					break;
				case -30014:
					break;
				case -30005:
					message = "Mệnh giá chip không hợp lệ";
					break;
				default:
					message = "Lỗi: " + error.c;
					break;
			}
			if (!string.IsNullOrEmpty(message))
				FlashMessage.ShowMessage(message, 3f);
		}

		private IEnumerator BackToLobbyTimeOut()
		{
			yield return new WaitForSeconds(3f);
			BackToLobby();
		}

		/// <summary>
		/// Every request carries _minBet and _moneyType, which the hub also uses when joining and
		/// leaving the room.
		/// </summary>
		public void Bet(long amount, PokerActions action)
		{
			Hub.Bet(amount, action, _minBet, _moneyType);
		}

		public void RegisterAuto(PokerAuto action)
		{
			Hub.RegisterAuto(action, _minBet, _moneyType);
		}

		public void FlipCards()
		{
			Hub.FlipCards(_minBet, _moneyType);
		}

		/// <summary>
		/// Flies a pooled card from the dealer spot at (6, 206). Move, rotation and growth to 80%
		/// of the final scale take 80% of the duration, then two steps of 10% each take it to 95%
		/// and to full size. Example: duration 0.5 gives 0.4 s, then 0.05 s and 0.05 s. The card is
		/// left active; SlpitCard hides the whole pool afterwards.
		/// </summary>
		private IEnumerator IeFlyCard(Vector3 toPos, float endScale, float zRotation, float duration)
		{
			var cardTemp = GetCardObj();
			cardTemp.SetActive(true);
			cardTemp.transform.SetParent(PanelPlayers.transform);
			cardTemp.transform.SetAsLastSibling();
			cardTemp.transform.localScale = new Vector3(0.2f, 0.2f, 1);
			cardTemp.transform.localPosition = new Vector3(6, 206);
			cardTemp.transform.localRotation = Quaternion.Euler(Vector3.zero);
			cardTemp.transform.DOLocalMove(toPos, 0.8f * duration);
			cardTemp.transform.DOLocalRotate(new Vector3(0, 0, zRotation), 0.8f * duration, RotateMode.FastBeyond360);
			yield return cardTemp.transform.DOScale(0.8f * endScale, 0.8f * duration).WaitForCompletion();
			yield return cardTemp.transform.DOScale(0.95f * endScale, 0.1f * duration).WaitForCompletion();
			yield return cardTemp.transform.DOScale(endScale, 0.1f * duration).WaitForCompletion();
		}

		/// <summary>
		/// Reverse of the deal: the card flies from a seat to the dealer spot while fading out. Its
		/// Image color is set back to white afterwards so the pooled card is not transparent when
		/// it is used again.
		/// </summary>
		public IEnumerator IeMoveCardToDealer(int pos, float duration)
		{
			var cardTemp = GetCardObj();
			cardTemp.SetActive(true);
			cardTemp.transform.SetParent(PanelPlayers.transform);
			cardTemp.transform.SetAsLastSibling();
			cardTemp.transform.localScale = new Vector3(0.49f, 0.49f, 1);
			cardTemp.transform.localPosition = ConvertPos(pos);
			cardTemp.transform.localRotation = Quaternion.Euler(Vector3.zero);
			cardTemp.transform.DOLocalMove(new Vector3(6, 206), duration);
			cardTemp.GetComponent<Image>().DOFade(0, duration);
			yield return cardTemp.transform.DOLocalRotate(new Vector3(0, 0, 350), duration, RotateMode.FastBeyond360).WaitForCompletion();
			cardTemp.SetActive(false);
			cardTemp.GetComponent<Image>().color = Color.white;
		}

		/// <summary>
		/// Flies the shared dealer button to seat pos. When it lands, only that seat's dealer
		/// marker stays on.
		/// </summary>
		public IEnumerator IeMoveDealerToPlayer(Vector3 from, int pos, float dur)
		{
			DealerTemp.SetActive(true);
			DealerTemp.transform.SetAsLastSibling();
			DealerTemp.transform.localPosition = from;
			DealerTemp.transform.localScale = Vector3.one;
			yield return DealerTemp.transform.DOLocalMove(PlayerManagers[pos].transform.localPosition, dur).WaitForCompletion();
			DealerTemp.SetActive(false);
			for (var i = 0; i < PlayerManagers.Count; i++)
			{
				PlayerManagers[i].ShowDealer(pos == i);
			}
		}

		/// <summary>
		/// Deals two cards to a seat in turn, each taking half the duration. The second card is
		/// offset by distance, right by x and down by y.
		/// </summary>
		private IEnumerator IeFlipCard(int pos, float endScale, Vector2 distance, float duration)
		{
			SoundManager.Instance.PlayChiaBai();
			var toPos = ConvertPos(pos);
			//Fly First Card
			yield return StartCoroutine(IeFlyCard(toPos, endScale, -350, duration / 2));

			//Fly Second Card
			yield return StartCoroutine(IeFlyCard(new Vector3(toPos.x + distance.x, toPos.y - distance.y, toPos.z), endScale, -370, duration / 2));
		}
		
		/// <summary>
		/// Deal animation. It goes round the seats starting at the dealer's index and counting
		/// down, wrapping to the last seat. With six seats and the dealer at index 2, the order is
		/// 2, 1, 0, 5, 4, 3. If the dealer has no seat, dealing starts from 0. Only seats whose
		/// player is in the hand get cards. Each deal starts without waiting, followed by a 0.4 s
		/// pause.
		/// </summary>
		private IEnumerator SlpitCard(List<PlayerModel> players)
		{
			var dealerPos = 0;
			for (var i = 0; i < PlayerManagers.Count; i++)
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
					// The local seat gets larger cards (scale 1.3) with a wider fan offset than
					// the other seats (0.49).
					StartCoroutine(i == 0 ? IeFlipCard(i, 1.3f, new Vector2(49, 7), 1) : IeFlipCard(i, 0.49f, new Vector2(12, 0.5f), 1));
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
					StartCoroutine(i == 0 ? IeFlipCard(i, 1.3f, new Vector2(49, 7), 1) : IeFlipCard(i, 0.49f, new Vector2(12, 0.5f), 1));
					CardGameBackgroundManager.Instance.OnSlpitCardPhare2();
					yield return new WaitForSeconds(0.2f);
					CardGameBackgroundManager.Instance.OnSlpitCardPhare2();
					yield return new WaitForSeconds(0.2f);
				}
			}
			yield return new WaitForSeconds(0.3f);
			CardGameBackgroundManager.Instance.OnIdle();
			// Clears all flying cards, then puts the real card visuals and round bets on every
			// dealt seat.
			foreach (var cardObj in PoolCardObj)
				cardObj.SetActive(false);
			for (var i = 0; i < PlayerManagers.Count; i++)
			{
				var player = players.Find(x => x.AccountId > 0 && x.AccountId == PlayerManagers[i].AccountId && x.PlayerStatus == PlayerStatus.Playing);
				if (player != null)
				{
					if (i != 0)
					{
						PlayerManagers[i].ShowOtherPlayerCard();
					}
					else
					{
						// If the first card's ordinal is -1, card backs are shown before FlipCard
						// is called on the local seat.
						if (player.Cards[0].OrdinalValue == -1)
						{
							PlayerManagers[0].ShowOtherPlayerCard();
						}
						PlayerManagers[0].FlipCard(player.Cards);
					}
					PlayerManagers[i].ShowChip(player.BetInRound);
				}
			}
		}

		/// <summary>
		/// Local positions of the six seats on the table, used as card targets. Any other index
		/// gives the origin.
		/// </summary>
		private Vector3 ConvertPos(int pos)
		{
			switch (pos)
			{
				case 0:
					return new Vector3(-83, -201);
				case 1:
					return new Vector3(171.5f, -173.5f);
				case 2:
					return new Vector3(429.5f, 16);
				case 3:
					return new Vector3(213.5f, 209.5f);
				case 4:
					return new Vector3(-213.5f, 209.5f);
				case 5:
					return new Vector3(-444.5f, 17);
			}
			return Vector3.zero;
		}

		/// <summary>
		/// Fades the chip in while it hops to the top of the centre stack. It then snaps the chip
		/// to its own slot in one of the three stacks.
		/// </summary>
		private IEnumerator IeJumpChip(GameObject chipObj, Vector3 toPos, Vector3 newPos, float dur)
		{
			StartCoroutine(Utils.FadeIn(chipObj.GetComponent<Image>(), dur));
			yield return chipObj.transform.DOLocalJump(toPos, 10, 1, dur).WaitForCompletion();
			chipObj.transform.localPosition = newPos;
		}

		/// <summary>
		/// An amount of zero or less shows nothing. Otherwise one pooled chip showing the amount
		/// glides from fromPos to toPos and is then freed.
		/// </summary>
		public IEnumerator IeMoveChipOne(Transform parent, long chip, Vector3 fromPos, Vector3 toPos, float scale, float duration)
		{
			if (chip <= 0)
				yield break;
			var chipPlayer = GetChipPlayer();
			var trans = chipPlayer.transform;
			trans.SetParent(parent);
			trans.localPosition = fromPos;
			trans.localScale = new Vector3(scale, scale, 1);
			chipPlayer.GetComponent<CardGameChip>().Show(chip);
			StartCoroutine(chipPlayer.GetComponent<CardGameChip>().FadeIn(duration));
			yield return trans.DOLocalMove(toPos, duration).SetEase(Ease.InOutQuad).WaitForCompletion();
			chipPlayer.SetActive(false);
		}

		/// <summary>
		/// Spawns chipNum chips one at a time and spreads them into three stacks below the target.
		/// Example with 12 chips: target y is lowered by 60. Chips 1 to 5 form the centre stack at
		/// +5 to +25. Chips 6 to 9 go 30 left at +10 to +25, and chips 10 to 12 go 30 right at +10
		/// to +20. A chip starts every duration/chipNum seconds, and all chips are hidden 1.5 ×
		/// duration after the last one.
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
				float xAxis;
				float yAxis;
				// Integer division sets the stack sizes. With chipNum of 1 or 2, 5 * chipNum /
				// MaxChip is 0, so the centre stack is never filled and centreTopY stays 0.
				if (num <= 5 * chipNum/ MaxChip)
				{
					xAxis = toPos.x;
					yAxis = toPos.y + num * 5;
					centreTopY = yAxis;
				}
				else if (num <= 9 * chipNum/ MaxChip)
				{
					xAxis = toPos.x - 30;
					yAxis = toPos.y + (num - chipNum/3) * 5;
				}
				else
				{
					xAxis = toPos.x + 30;
					yAxis = toPos.y + (num -  2* chipNum/3) * 5;
				}
				var chipObj = GetChipObj();
				listChip.Add(chipObj);
				chipObj.SetActive(true);
				chipObj.transform.SetParent(parent);
				chipObj.transform.localPosition = fromPos;
				chipObj.transform.localScale = Vector3.one;
				StartCoroutine(IeJumpChip(chipObj, new Vector3(toPos.x, centreTopY), new Vector3(xAxis, yAxis), duration));
				yield return new WaitForSeconds(duration/chipNum);
			}
			yield return new WaitForSeconds(1.5f * duration);
			foreach (var chip in listChip) chip.SetActive(false);
		}

		/// <summary>
		/// Starts each betting seat's chip sweep 0.1 s after the previous one. After a further 1 s
		/// it frees every pooled chip.
		/// </summary>
		private IEnumerator MoveChipToPot()
		{
			foreach (var player in PlayerManagers)
			{
				if (player.AccountId > 0 && player.BetInRound > 0)
				{
					yield return new WaitForSeconds(0.1f);
					StartCoroutine(player.MoveChipToPot());
				}
			}
			yield return new WaitForSeconds(1f);
			foreach (var chip in PoolChipObj)
				chip.SetActive(false);
		}

		/// <summary>
		/// Waits 1 s, then clears action labels on occupied seats. All-in markers stay up.
		/// </summary>
		private IEnumerator HideEffectTimeOut()
		{
			yield return new WaitForSeconds(1f);
			foreach (var player in PlayerManagers)
			{
				if (player.AccountId > 0 && !player.IsAllin)
				{
					player.HideEffect();
				}
			}
		}
		
		private void HideEffect()
		{
			foreach (var player in PlayerManagers)
			{
				if (player.AccountId > 0)
				{
					player.HideEffect();
				}
			}
		}

		public void ListLastMessages(List<ChatMessage> messages)
		{
			ChatManager.ShowLastMessage(messages);
		}

		/// <summary>
		/// The tournament chat channel name is the session's unique id with a prefix. Nothing is
		/// unregistered when the id is empty.
		/// </summary>
		public void UnRegisterChat()
		{
			if (!string.IsNullOrEmpty(Session.UniqueSessionID))
				GameManager.Instance.TourChatHub.UnregisterChat("tournament_" + Session.UniqueSessionID);
		}

		/// <summary>
		/// Only the RegisterLeave and Playing statuses change the leave marker. The flash message
		/// appears only on the local player's own change.
		/// </summary>
		public void PlayerRegisterLeave(long accountId, PlayerStatus status)
		{
			foreach (var player in PlayerManagers)
			{
				if (player.AccountId != accountId) continue;
				if (status == PlayerStatus.RegisterLeave)
				{
					player.ShowLeaveRoom(true);
					if (accountId == _myPlayer.AccountId)
						FlashMessage.ShowMessage("Bạn đã đăng ký rời bàn, ấn quay lại để hủy", 3f);
				}
				else if (status == PlayerStatus.Playing)
				{
					player.ShowLeaveRoom(false);
					if (accountId == _myPlayer.AccountId)
						FlashMessage.ShowMessage("Bạn đã hủy đăng ký rời bàn", 3f);
				}
				break;
			}
		}

		public void ChangeDealer(long olderDealer, long dealer)
		{
			var olderPlayer = PlayerManagers.Find(p => p.AccountId == olderDealer);
			// If the new dealer has no seat, no animation runs.
			for (int i = 0; i < PlayerManagers.Count; i++)
			{
				if (PlayerManagers[i].AccountId != dealer) continue;
				// The button flies from the old dealer's seat to the new one, or starts at the new
				// one when the old dealer has left.
				StartCoroutine(IeMoveDealerToPlayer((olderPlayer != null ? olderPlayer : PlayerManagers[i]).transform.localPosition, i, 0.5f));
				break;
			}
		}

		/// <summary>
		/// Runs as a coroutine. It shows the grouped prize for 5 s, then hides the effect.
		/// </summary>
		public IEnumerator WinJackPot(PokerJackpot jackpot)
		{
			SoundManager.Instance.PlayJackpot();
			WinJackpotEff.SetActive(true);
			TxtPrizeJackpot.text = Utils.NumberGroup(jackpot.prizeValue);
			yield return new WaitForSeconds(5f);
			WinJackpotEff.SetActive(false);
		}

		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
		private void GetJackpot()
		{
			// The callback may arrive after the scene is torn down. The Unity object check skips
			// the update once the text has been destroyed.
			GameManager.Instance.Connector.GetJackpotPoker((response) =>
			{
				if (TxtJackpot)
				{
					TxtJackpot.GetComponent<TextNumberHelper>().IncreaseTo(response);
				}
			});
		}

		/// <summary>
		/// Only the code for the same account playing on another device is handled. That code shows
		/// a popup that leads back to the lobby.
		/// </summary>
		public void Disconnect(int errorCode)
		{
			if (errorCode == -20017)
			{
				PopupManager.Instance.ShowCommandMessage("Tài khoản của bạn đang chơi trên thiết bị khác.", BackToLobby);
			}
		}
		
		/// <summary>
		/// The sound manager gets the inverse of isOn. BtnSoundOn is shown when isOn is false,
		/// matching the startup check on the saved preference.
		/// </summary>
		private void TurnSound(bool isOn)
		{
			SoundManager.Instance.TurnSound(!isOn);
			BtnSoundOn.gameObject.SetActive(!isOn);
			BtnSoundOff.gameObject.SetActive(isOn);
		}
		
		/// <summary>
		/// Header music changes use the same inverted flag as TurnSound, but leave the button
		/// visibility as it is.
		/// </summary>
		private void HandleSound(bool isOn)
		{
			SoundManager.Instance.TurnSound(!isOn);
		}
		
		private void ShowJackpot()
		{
			// The jackpot history request returns its results through
			// JackpotHistoryManager.MappingPokerJackpot.
			GameManager.Instance.Connector.GetJackPotHistoryPoker((int)EGame.Poker, 1, 100, JackpotHistoryManager.MappingPokerJackpot);
		}
	}
}
