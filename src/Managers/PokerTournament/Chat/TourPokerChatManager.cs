/*
 * Runs the tournament poker chat panel. Start starts the hub listener and lays out quick-phrase
 * buttons from config, and every send goes to the current channel through GameManager's
 * TourChatHub. Each enable registers the stored table channel if one is set, otherwise the fixed
 * world channel. Incoming messages without the emotion marker are appended to a text block whose
 * pivot changes with its height.
 */
namespace Assets.Scripts.Managers.PokerTournament.Chat
{
    using System.Collections.Generic;
    using Models.Chat;
    using Models.Enums;
    using UnityEngine;
    using UnityEngine.UI;

    public class TourPokerChatManager : BSingleton<TourPokerChatManager>
    {
        public SubmitInputField IfMessage;
        public Button BtnFashMess;
        public GameObject MessageTemp;
        public GameObject PanelFastChat;
        public GameObject PanelEmo;
        public Text TxtLastMessage;
        public RectTransform RectChat;

        /// <summary>
        /// Every send goes to _currentChanel, while _tableChanel remembers the table channel so
        /// OnEnable can prefer it over the world channel.
        /// </summary>
        private string _currentChanel;
        private string _tableChanel;
        private const string WorldChanel = "tournament_room_world";
        /// <summary>
        /// Layout cursor for quick-phrase buttons: x is the left edge of the next button and y its
        /// row, starting at 100.
        /// </summary>
        private Vector2 _curPos = new Vector2(0, 100);

        private void Start()
        {
            GameManager.Instance.TourChatHub.ClientListener();
            BtnFashMess.onClick.AddListener(ShowFashMessage);
            IfMessage.onKeyboardDone.AddListener(() => { SendNormalMessage(IfMessage.text.Trim()); });
            foreach (var content in GameManager.GameConfig.ChatConfig.ChatInGameContent[EGame.Poker])
                SpawnMessage(content);
        }

        private void OnEnable()
        {
            if (!string.IsNullOrEmpty(_tableChanel))
            {
                ShowTableChat();
            }
            else
            {
                ShowWorldChat();
            }

            transform.SetAsLastSibling();
        }

        private void OnDisable()
        {
            TxtLastMessage.text = string.Empty;
        }

        private void ShowWorldChat()
        {
            GameManager.Instance.TourChatHub.RegisterChat(WorldChanel);
            _currentChanel = WorldChanel;
        }

        private void ShowTableChat()
        {
            Register(_tableChanel);
        }

        public void Register(string chanelId)
        {
            // Unregisters the previously stored table channel before storing and registering the
            // new one; a world registration from ShowWorldChat is not undone here.
            GameManager.Instance.TourChatHub.UnregisterChat(_tableChanel);
            _tableChanel = chanelId;
            _currentChanel = _tableChanel;
            GameManager.Instance.TourChatHub.RegisterChat(_currentChanel);
        }

        /// <summary>
        /// Only records the channel; registration waits for Register or the next OnEnable.
        /// </summary>
        public void SetChanel(string chanel)
        {
            _tableChanel = chanel;
            _currentChanel = _tableChanel;
        }

        public void ShowLastMessage(List<ChatMessage> listMessages)
        {
            TxtLastMessage.text = string.Empty;
            foreach (var message in listMessages)
            {
                // Messages containing the _emo_ marker that SendEmotion prepends are left out of
                // the text log.
                if (message.Content.Contains("_emo_"))
                {
                    continue;
                }

                TxtLastMessage.text += Utils.MakeNickNameColor(message.Level, message.NickName, message.AccountId)
                                      + Utils.ReplaceMessage(message.Level, message.Content) + "\n";
            }

            // Past 360 units of text height the pivot y flips from 1 to -1, so a height of 400
            // gives (0.5, -1) and 300 gives (0.5, 1).
            RectChat.pivot = TxtLastMessage.preferredHeight > 360 ? new Vector2(0.5f, -1) : new Vector2(0.5f, 1);
        }

        public void ReceiveMessage(ChatMessage chatMessage)
        {
            if (chatMessage.Content.Contains("_emo_"))
            {
                return;
            }

            // Appends instead of rebuilding, so the log grows until ShowLastMessage or OnDisable
            // clears it.
            TxtLastMessage.text +=
                Utils.MakeNickNameColor(chatMessage.Level, chatMessage.NickName, chatMessage.AccountId)
                + Utils.ReplaceMessage(chatMessage.Level, chatMessage.Content) + "\n";

            RectChat.pivot = TxtLastMessage.preferredHeight > 360 ? new Vector2(0.5f, -1) : new Vector2(0.5f, 1);
        }

        private void SpawnMessage(string content)
        {
            var go = Instantiate(MessageTemp);
            go.SetActive(true);
            var messageRect = go.GetComponent<RectTransform>();
            messageRect.SetParent(PanelFastChat.transform);
            messageRect.localScale = Vector3.one;
            var text = go.GetComponent<TourPokerFastChat>().Content;
            text.text = content;
            messageRect.sizeDelta = new Vector2(text.preferredWidth + 40, 55);

            // Wraps past x 1100: with the cursor at 1000 and width 140, the sum is 1140, so x
            // resets to 0 and y drops from 100 to 30.
            if (_curPos.x + messageRect.sizeDelta.x > 1100)
            {
                _curPos.x = 0;
                _curPos.y -= 70;
            }

            // The anchored position is the button's centre, so half its width is added. Cursor 0
            // and width 140 place it at x 70.
            messageRect.anchoredPosition = new Vector3(_curPos.x + messageRect.sizeDelta.x / 2, _curPos.y, 0);
            messageRect.localPosition = new Vector3(messageRect.localPosition.x, messageRect.localPosition.y, 0);
            // The cursor then moves past the button plus a 20-unit gap, to 160 in that example.
            _curPos.x += messageRect.sizeDelta.x + 20;
        }

        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                SendNormalMessage(IfMessage.text.Trim());
            }
        }

        public void SendEmotion(string emotion)
        {
            var content = "_emo_" + emotion;
            SendChatMessage(content);
        }

        public void SendNormalMessage(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                GameManager.Instance.TourChatHub.SendMessage(message, _currentChanel);
            }

            // The field is cleared and the panel closed even when nothing was sent.
            IfMessage.text = string.Empty;
            gameObject.SetActive(false);
        }

        public void SendChatMessage(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                GameManager.Instance.TourChatHub.SendMessage(message, _currentChanel);
            }

            // Quick phrases and emotions keep the panel open in the world channel but close it in
            // a table channel.
            if (_currentChanel != WorldChanel)
            {
                gameObject.SetActive(false);
            }
        }

        public void ShowFashMessage()
        {
            PanelEmo.gameObject.SetActive(false);
            PanelFastChat.gameObject.SetActive(true);
        }
    }
}
