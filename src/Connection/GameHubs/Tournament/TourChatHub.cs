/*
 * Opens the chat hub connection and hands incoming chat to the tournament manager, the regular
 * poker manager, or both, whichever exist. Init returns early once IsInit is set, so the
 * connection and its listeners are set up only on the first call. RegisterChat, UnregisterChat and
 * SendMessage send the channel id with each request and pass failures to OnMethodError, which logs
 * them. InitDone and OnReconnected do nothing here.
 */
using Assets.Scripts.Connection.Common;
using Assets.Scripts.Managers.Poker;
using Assets.Scripts.Managers.PokerTournament;
using Assets.Scripts.Models.Chat;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Messages;
using UnityEngine;

namespace Assets.Scripts.Connection.GameHubs.Tournament
{
    public class TourChatHub : BHub
    {
        public TourChatHub() : base("chatHub")
        {
        }

        public override void Init()
        {
            // The URL is read on every call but used only on the first one, before IsInit is set.
            string url = GameManager.DomainConfig.ChatHubUrl;

            if (IsInit)
            {
                return;
            }

            Init(Name, url, GameManager.Instance.Connector.AuthenCookie, this);
            ClientListener();
        }

        public override void InitDone()
        {
        }

        public override void OnReconnected()
        {
        }

        public void ClientListener()
        {
            this.On<ChatMessage>("receiveMessage", chatMessage =>
            {
                // The two manager checks are separate, so when both managers exist each receives
                // the message.
                if (TourPokerManager.Instance)
                {
                    TourPokerManager.Instance.ReceiveMessage(chatMessage);
                }
                if (PokerManager.Instance)
                {
                    PokerManager.Instance.ReceiveMessage(chatMessage);
                }
            });

            this.On<System.Collections.Generic.List<ChatMessage>>("listLastMessages", messages =>
            {
                // An empty batch returns early, so neither manager ever gets an empty list.
                if (messages.Count == 0) return;
                if (TourPokerManager.Instance)
                {
                    TourPokerManager.Instance.ListLastMessages(messages);
                }
                if (PokerManager.Instance)
                {
                    PokerManager.Instance.ListLastMessages(messages);
                }
            });

            this.On<System.Collections.Generic.List<ChatMessage>>("listLastMessages", messages =>
            {
                if (messages.Count == 0) return;
                if (TourPokerManager.Instance)
                {
                    TourPokerManager.Instance.ListLastMessages(messages);
                }
                if (PokerManager.Instance)
                {
                    PokerManager.Instance.ListLastMessages(messages);
                }
            });
        }

        public void RegisterChat(string channelId)
        {
            this.Call("RegisterChat", (hub, originalMessage, result) =>
            {
                
            }, OnMethodError, channelId);
        }

        public void UnregisterChat(string channelId)
        {
            // Returns without a request when the channel id is null or empty or the hub has not
            // been initialised.
            if (string.IsNullOrEmpty(channelId) || !IsInit) return;
            this.Call("UnregisterChat", (hub, originalMessage, result) =>
            {
                
            }, OnMethodError, channelId);
        }

        public void SendMessage(string message, string channelId)
        {
            this.Call("SendMessage", (hub, originalMessage, result) =>
            {
                
            }, OnMethodError, message, channelId);
        }

        private void OnMethodError(Hub hub, ClientMessage originalMessage, FailureMessage error)
        {
            // The method name and the error text are joined with no separator.
            Debug.LogError(originalMessage.Method + error.ErrorMessage);
        }
    }
}
