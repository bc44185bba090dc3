using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Models.Account;
using Assets.Scripts.Models.PokerTournament;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.CommonCardGame
{
    /// <summary>
    /// One seat of a poker table, shared by the cash and the tournament seats: the player's name,
    /// avatar, VIP mark and chips, the two hole cards (TCardPlayer), the turn timer, the dealer
    /// mark, the last action, the all-in, win and lose labels, the chat bubble and emotion, the
    /// leaving and disconnected marks, and the chip moves between the seat and the pot. An empty
    /// seat (AccountId 0) shows none of them. What differs between the tables (which card and
    /// table managers are used, where a profile opens) is left to the derived seat.
    /// </summary>
    public abstract class CardGamePlayerManager<TCardPlayer> : MonoBehaviour where TCardPlayer : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// Seconds a chip stack takes to fly between the seat and the pot, as the tables' own chip
        /// moves.
        /// </summary>
        protected const float ChipMoveTime = 0.5f;

        /// <summary>
        /// The 40% grey the hole cards are dimmed with (PokerCardPlayer.BlearCard).
        /// </summary>
        private static readonly Color BlearColor = new Color(0.4f, 0.4f, 0.4f, 1);

        /// <summary>
        /// The local player's own name is yellow, as in the chat (Utils.MakeNickNameColor).
        /// </summary>
        private static readonly Color OwnNameColor = Utils.HexToColor("#FFEB04");

        #endregion

        #region Inspector fields

        public Text TxtName;
        public Text TxtChip;
        public Image ImgAvatar;

        /// <summary>
        /// Clicking it opens the seated player's profile.
        /// </summary>
        public Button BtnAvatar;

        public Image ImgVip;
        public TCardPlayer CardPlayer;
        public CardGameTimer Timer;

        /// <summary>
        /// The chips bet in the current round, in front of the seat.
        /// </summary>
        public CardGameChip ChipBet;

        public GameObject ObjDealer;

        /// <summary>
        /// The last action (check, bet, call, raise, fold), until the next phase or turn.
        /// </summary>
        public Text TxtAction;

        public Text TxtAllin;
        public Text TxtWin;
        public Text TxtLose;

        /// <summary>
        /// The chat bubble; a message stays for the time it is shown with.
        /// </summary>
        public Text TxtChat;

        public Image ImgEmotion;

        /// <summary>
        /// Shown while the player has registered to leave the table after the hand.
        /// </summary>
        public Text TxtLeaveRoom;

        public Text TxtDisconnected;

        #endregion

        #region State

        /// <summary>
        /// The seated player's account; 0 for an empty seat.
        /// </summary>
        [HideInInspector]
        public long AccountId;

        /// <summary>
        /// The player's stack, as shown in TxtChip.
        /// </summary>
        [HideInInspector]
        public long Chip;

        /// <summary>
        /// What the player has bet in the current round, as shown by ChipBet.
        /// </summary>
        [HideInInspector]
        public long BetInRound;

        /// <summary>
        /// True from the player's all-in until the seat is reset for the next hand.
        /// </summary>
        [HideInInspector]
        public bool IsAllin;

        private AccountModel _account;
        private Coroutine _coChat;
        private Coroutine _coEmotion;

        #endregion

        #region Table specific

        /// <summary>
        /// Opens the profile panel of the table the seat is at.
        /// </summary>
        protected abstract void ShowProfile(ProfileModel profile, AccountModel account);

        /// <summary>
        /// Flies one chip stack of the given amount between two points of the seats' parent, with
        /// the table manager's IeMoveChipOne.
        /// </summary>
        protected abstract IEnumerator MoveChip(long chip, Vector3 fromPos, Vector3 toPos);

        /// <summary>
        /// Where the table's pot stands, in the seats' parent.
        /// </summary>
        protected abstract Vector3 PotPosition { get; }

        // The hole cards: PokerCardPlayer and TourPokerCardPlayer have the same members but no
        // common type, so each seat forwards these to its own.
        protected abstract void InitCards(bool isOther);
        protected abstract void ShowCards(List<Card> cards);
        protected abstract IEnumerator FlipCards(List<Card> cards);
        protected abstract IEnumerator RemoveCards(int pos);
        protected abstract void ShowCardsResult(List<int> bestCards);

        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            BtnAvatar.onClick.AddListener(OpenProfile);
            // A seat starts empty, with no bubble, until the table maps its players.
            Init();
            HideChat();
        }

        #endregion

        #region Player info

        /// <summary>
        /// Empties the seat: no player, cards, chips, timer, marks or labels. The chat bubble is
        /// kept; HideChat clears it.
        /// </summary>
        public virtual void Init()
        {
            AccountId = 0;
            Chip = 0;
            BetInRound = 0;
            IsAllin = false;
            _account = null;
            ShowInfo(false);
            BlearPlayer(false);
            CardPlayer.gameObject.SetActive(false);
            HideTimer();
            ChipBet.Hide();
            ShowDealer(false);
            HideEffect();
            ShowLeaveRoom(false);
            ShowDisconnected(false);
        }

        /// <summary>
        /// Seats the player: name (yellow for the local player), avatar, VIP mark and chips, and
        /// the leaving and disconnected marks from the player's status; the local player, whose
        /// seat the client may build itself (a waiting table), is never marked disconnected.
        /// Cards, bets and labels of the running hand are kept.
        /// </summary>
        public void SetPlayerInfo(PlayerModel player, bool isMe = false)
        {
            AccountId = player.AccountId;
            _account = player.Account;
            ShowInfo(true);
            TxtName.text = player.Account.Nickname;
            TxtName.color = isMe ? OwnNameColor : Color.white;
            ImgAvatar.sprite = ResourceManager.Instance.GetAvatar(player.Account.Avatar);
            // VIP levels start at 1, so level 1 uses the first sprite.
            ImgVip.sprite = GameManager.Instance.VipSprite[player.Account.Level - 1];
            UpdateCoin(player.Chips);
            ShowLeaveRoom(player.PlayerStatus == PlayerStatus.RegisterLeave);
            ShowDisconnected(!isMe && player.ConnectionStatus == ConnectionStatus.Disconnected);
        }

        /// <summary>
        /// Fills an empty seat with a stand-in player (a name and a random avatar, no chips and no
        /// profile) while a fake session waits for the tournament to start.
        /// </summary>
        public void FakePlayer()
        {
            if (AccountId > 0)
                return;
            TxtName.text = "Người chơi";
            TxtName.color = Color.white;
            TxtName.gameObject.SetActive(true);
            var avatars = ResourceManager.Instance.GetListAvatar();
            ImgAvatar.sprite = avatars[UnityEngine.Random.Range(0, avatars.Count)];
            ImgAvatar.gameObject.SetActive(true);
        }

        public void UpdateCoin(long chip)
        {
            Chip = chip;
            TxtChip.text = Utils.NumberGroup(chip);
        }

        /// <summary>
        /// Greys the avatar of a player who is waiting or has folded.
        /// </summary>
        public void BlearPlayer(bool isBlear)
        {
            ImgAvatar.color = isBlear ? BlearColor : Color.white;
        }

        public void ShowLeaveRoom(bool isShow)
        {
            ShowLabel(TxtLeaveRoom, isShow, "RỜI BÀN");
        }

        public void ShowDisconnected(bool isShow)
        {
            ShowLabel(TxtDisconnected, isShow, "MẤT KẾT NỐI");
        }

        private void ShowInfo(bool isShow)
        {
            TxtName.gameObject.SetActive(isShow);
            TxtChip.gameObject.SetActive(isShow);
            ImgAvatar.gameObject.SetActive(isShow);
            BtnAvatar.gameObject.SetActive(isShow);
            ImgVip.gameObject.SetActive(isShow);
        }

        private void OpenProfile()
        {
            // The account is taken now, so a reply that comes after the seat changed still shows
            // the player that was clicked.
            var account = _account;
            GameManager.Instance.Connector.GetProfile(AccountId, profile => ShowProfile(profile, account));
        }

        #endregion

        #region Cards

        /// <summary>
        /// The local player's cards, face up at once.
        /// </summary>
        public void ShowCard(List<Card> cards)
        {
            ShowCards(cards);
        }

        /// <summary>
        /// Turns the cards face up. Cards whose faces were not sent (ordinal -1) stay as they are.
        /// </summary>
        public void FlipCard(List<Card> cards)
        {
            if (cards.Count < 2 || cards[0].OrdinalValue == -1)
                return;
            StartCoroutine(FlipCards(cards));
        }

        /// <summary>
        /// Card backs for a player in the hand.
        /// </summary>
        public void ShowOtherPlayerCard()
        {
            InitCards(true);
        }

        /// <summary>
        /// A folding opponent's card backs fly back to the dealer from seat slot pos.
        /// </summary>
        public void RemoveOtherPlayerCard(int pos)
        {
            StartCoroutine(RemoveCards(pos));
        }

        /// <summary>
        /// Dims the cards and marks those in bestCards, the ones the winning hand is made of.
        /// </summary>
        public void ShowCardResult(List<int> bestCards)
        {
            ShowCardsResult(bestCards);
        }

        #endregion

        #region Turn and result

        public void ShowTimer(int time)
        {
            Timer.Show(time);
        }

        public void HideTimer()
        {
            Timer.Hide();
        }

        public void ShowDealer(bool isShow)
        {
            ObjDealer.SetActive(isShow);
        }

        /// <summary>
        /// Shows the action the player has just made, with its sound. A bet, call, raise or all-in
        /// moves its amount from the stack to the bet in front of the seat; a fold greys the seat.
        /// </summary>
        public void ShowAction(PokerRoundDetail roundDetail)
        {
            var sound = SoundManager.Instance;
            var label = string.Empty;
            switch (roundDetail.Action)
            {
                case PokerActions.Check:
                    label = "XEM";
                    sound.PlayCheckSound();
                    break;
                case PokerActions.Bet:
                    label = "CƯỢC";
                    sound.PlayRaiseSound();
                    break;
                case PokerActions.Call:
                    label = "THEO";
                    sound.PlayCallSound();
                    break;
                case PokerActions.Raise:
                    label = "TỐ";
                    sound.PlayRaiseSound();
                    break;
                case PokerActions.Fold:
                    label = "BỎ BÀI";
                    sound.PlayFold();
                    BlearPlayer(true);
                    break;
                case PokerActions.AllIn:
                    // The all-in mark stands in for the action label.
                    ShowAllinMark();
                    sound.PlayRaiseAll();
                    break;
            }
            ShowLabel(TxtAction, label.Length > 0, label);
            if (roundDetail.Action == PokerActions.Bet || roundDetail.Action == PokerActions.Call
                || roundDetail.Action == PokerActions.Raise || roundDetail.Action == PokerActions.AllIn)
                UpdateCoin(Chip - roundDetail.Amount);
            ShowChip(roundDetail.BetInRound);
        }

        /// <summary>
        /// The all-in mark; the seats name their public method differently (ShowAllin at the cash
        /// table, ShowAllIn at the tournament table).
        /// </summary>
        protected void ShowAllinMark()
        {
            IsAllin = true;
            ShowLabel(TxtAllin, true, "TẤT TAY");
        }

        /// <summary>
        /// The amount the player takes from the pot, e.g. "THẮNG +1.500".
        /// </summary>
        public void ShowWin(long refund)
        {
            HideEffect();
            ShowLabel(TxtWin, true, "THẮNG +" + Utils.NumberGroup(refund));
        }

        public void ShowLose()
        {
            HideEffect();
            ShowLabel(TxtLose, true, "THUA");
        }

        /// <summary>
        /// Clears the action, all-in, win and lose labels. IsAllin itself stays until Init.
        /// </summary>
        public void HideEffect()
        {
            TxtAction.gameObject.SetActive(false);
            TxtAllin.gameObject.SetActive(false);
            TxtWin.gameObject.SetActive(false);
            TxtLose.gameObject.SetActive(false);
        }

        #endregion

        #region Chips

        /// <summary>
        /// The bet in front of the seat; 0 or less hides it.
        /// </summary>
        public void ShowChip(long betInRound)
        {
            BetInRound = betInRound;
            ChipBet.Show(betInRound);
        }

        /// <summary>
        /// The round's bet flies from the seat to the pot and the seat's bet is cleared at once.
        /// </summary>
        public IEnumerator MoveChipToPot()
        {
            var chip = BetInRound;
            var fromPos = BetPosition;
            ShowChip(0);
            yield return StartCoroutine(MoveChip(chip, fromPos, PotPosition));
        }

        /// <summary>
        /// The server gives back amount of the bet (a bet nobody could call): it flies from the
        /// bet to the seat, and the stack becomes chips.
        /// </summary>
        public void Refund(long amount, long chips)
        {
            var fromPos = BetPosition;
            ShowChip(Math.Max(0, BetInRound - amount));
            UpdateCoin(chips);
            StartCoroutine(MoveChip(amount, fromPos, transform.localPosition));
        }

        /// <summary>
        /// The bet's place in the seats' parent.
        /// </summary>
        private Vector3 BetPosition
        {
            get { return transform.localPosition + ChipBet.BasePosition; }
        }

        #endregion

        #region Chat

        public void ShowMessage(string message, float time)
        {
            TxtChat.text = message;
            _coChat = ShowForSeconds(TxtChat.gameObject, time, _coChat);
        }

        /// <summary>
        /// Shows the emoticon named emotion (ResourceManager.GetEmo) for time seconds.
        /// </summary>
        public void ShowEmotion(string emotion, float time)
        {
            ImgEmotion.sprite = ResourceManager.Instance.GetEmo(emotion);
            _coEmotion = ShowForSeconds(ImgEmotion.gameObject, time, _coEmotion);
        }

        public void HideChat()
        {
            TxtChat.gameObject.SetActive(false);
            ImgEmotion.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows obj and hides it after time seconds; a new message replaces the pending hide of
        /// the previous one.
        /// </summary>
        private Coroutine ShowForSeconds(GameObject obj, float time, Coroutine pendingHide)
        {
            if (pendingHide != null)
                StopCoroutine(pendingHide);
            obj.SetActive(true);
            return StartCoroutine(IeHideAfter(obj, time));
        }

        private static IEnumerator IeHideAfter(GameObject obj, float time)
        {
            yield return new WaitForSeconds(time);
            obj.SetActive(false);
        }

        #endregion

        private static void ShowLabel(Text label, bool isShow, string text)
        {
            label.text = text;
            label.gameObject.SetActive(isShow);
        }
    }
}
