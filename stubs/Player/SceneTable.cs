// Part of the start (stubs/Player): the scenes' root objects. Scenes are not written, so each
// scene is the list of its root objects, the game components on them and the plain data only
// the scene could say (list sizes, children that start hidden). The objects are placeholders:
// their inspector fields fill themselves (see the engine stand-in's Placeholder).
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.AssetBundle;
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Managers.CommonCardGame;
using Assets.Scripts.Managers.Lobby;
using Assets.Scripts.Managers.Poker;
using Assets.Scripts.Managers.PokerTournament;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static class SceneTable
    {
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>
        {
            ["LobbyScene"] = () =>
            {
                Root("GameManager", typeof(GameManager));
                Root("ResourceManager", typeof(ResourceManager));
                Root("PopupManager", typeof(PopupManager));
                Root("SoundManager", typeof(SoundManager));
                Root("Lobby", typeof(LobbyManager));
                Root("PreloadAsset", typeof(PreloadAssetManager), inactive: new[] { "LoadingFail" });
            },
            ["PokerScene"] = () =>
            {
                Root("Background", typeof(CardGameBackgroundManager));
                // The buy-in dialog sits in the first child, which BuyChipManager shows and hides.
                var buyChip = Root("BuyChip", typeof(BuyChipManager), inactive: new[] { "Container" }, first: "Container");
                Nest(buyChip, "Container", buyChip.transform.Cast<Transform>().Skip(1).Select(c => c.name).ToArray());
                var poker = Root("Poker", typeof(PokerManager), new Dictionary<string, int>
                {
                    ["PokerManager.PlayerManagers"] = 6,
                    ["PokerManager.CardSprites"] = 52,
                    ["PokerManager.ChipRefunds"] = 6,
                    ["PokerCommunityCard.ComCards"] = 5,
                    ["JackpotHistoryElement.ImgCards"] = 5,
                    ["JackpotHistoryElement.SpCards"] = 52,
                    ["DailyRankManager.SprRanks"] = 3,
                }, new[]
                {
                    "PanelGuide", "PanelOption", "DailyRankManager", "ChatManager", "JackpotHistoryManager", "CardTemp", "ChipTemp", "DealerTemp",
                    "ChatManager/MessageTemp", "ChatManager/PanelFastChat", "ChatManager/PanelEmo",
                    "ButtonManager/PanelButton", "ButtonManager/PanelAuto", "ButtonManager/BtnFlipCard", "ButtonManager/BettingManager",
                });
                var manager = poker.GetComponent<PokerManager>();
                Nest(poker, "PanelOption", "BtnBack", "BtnStand", "BtnSoundOn", "BtnSoundOff");
                Nest(poker, "WinJackpotEff", "TxtPrizeJackpot");
                Nest(poker, "RankEffect", "TxtRank");
                Buttons(poker);
                manager.DailyRankManager.TgHistory.SetIsOnWithoutNotify(false);
                manager.JackpotHistoryManager.TgRule.SetIsOnWithoutNotify(false);
                TableArt(poker, manager.CardHideSprite, manager.DealerTemp, manager.PlayerManagers.Select(p => (p.CardPlayer.CardHide0, p.CardPlayer.CardHide1, p.ObjDealer, p.Timer)));
                Rows(poker);
            },
            ["PokerTourScene"] = () =>
            {
                Root("Background", typeof(CardGameBackgroundManager));
                var tour = Root("TourPoker", typeof(TourPokerManager), new Dictionary<string, int>
                {
                    ["TourPokerManager.PlayerManagers"] = 6,
                    ["TourPokerManager.CardSprites"] = 52,
                    ["TourPokerManager.ChipRefunds"] = 6,
                    ["TourPokerManager.RankSprites"] = 3,
                    ["TourPokerCommunityCard.ComCards"] = 5,
                }, new[]
                {
                    "ChatManager", "CardTemp", "ChipTemp", "DealerTemp", "ChatManager/MessageTemp", "ChatManager/PanelFastChat", "ChatManager/PanelEmo",
                    "ButtonManager/PanelButton", "ButtonManager/PanelAuto", "ButtonManager/BtnFlipCard", "ButtonManager/BettingManager",
                });
                var manager = tour.GetComponent<TourPokerManager>();
                Nest(tour, "WinJackpotEff", "TxtPrizeJackpot");
                Nest(tour, "RankEffect", "TxtRank");
                Buttons(tour);
                // The scene's chat button opens and closes the chat panel (a listener the scene sets).
                OnClick(tour, "BtnChat", () => manager.ChatManager.gameObject.SetActive(!manager.ChatManager.gameObject.activeSelf));
                TableArt(tour, manager.CardHideSprite, manager.DealerTemp, manager.PlayerManagers.Select(p => (p.CardPlayer.CardHide0, p.CardPlayer.CardHide1, p.ObjDealer, p.Timer)));
                Art(manager.TableFinalEff, "TableFinal");
                Rows(tour);
                var popup = Root("PopupTourPoker", typeof(PopupTourPokerManager), new Dictionary<string, int>
                {
                    ["PopupTourPokerManager.ImgAvtTop3"] = 3,
                    ["PopupTourPokerManager.TxtUsernameTop3"] = 3,
                    ["PopupTourPokerManager.TxtPrizeTop3"] = 3,
                    ["JackpotHistoryElement.ImgCards"] = 5,
                    ["JackpotHistoryElement.SpCards"] = 52,
                    ["TourPrizeElement.SpRanks"] = 3,
                }, new[] { "PanelQuitGame", "PanelEndGameTop3", "PanelEndGame", "PanelLeaveGame", "PanelGuide", "PanelOption", "TourInfo", "JackpotHistoryManager" });
                Nest(popup, "PanelOption", "BtnBack", "BtnStand", "BtnSoundOn", "BtnSoundOff");
                Nest(popup, "PanelEndGameTop3", "TxtTourId", "ImgAvtTop30", "ImgAvtTop31", "ImgAvtTop32", "TxtUsernameTop30", "TxtUsernameTop31", "TxtUsernameTop32", "TxtPrizeTop30", "TxtPrizeTop31", "TxtPrizeTop32");
                Nest(popup, "PanelEndGame", "TxtPosition", "TxtTouridEndGame");
                // The info panel's tabs each hold their list.
                Nest(popup, "TourInfo/PanelPrize", "TourPrizeScrollView");
                Nest(popup, "TourInfo/PanelTable", "TourTableScrollView");
                Nest(popup, "TourInfo/PanelPlayer", "TourPlayerScrollView");
                var popupManager = popup.GetComponent<PopupTourPokerManager>();
                // The scene wires its panels' buttons: confirming the quit leaves the tournament; the
                // panel of a removed player and the two end panels go back to the lobby.
                OnClick(popup, "PanelQuitGame/BtnConfirm", popupManager.QuitGame);
                OnClick(popup, "PanelLeaveGame/BtnConfirm", popupManager.BackToLobby);
                OnClick(popup, "PanelEndGame/BtnBack", popupManager.BackToLobby);
                OnClick(popup, "PanelEndGameTop3/BtnBack", popupManager.BackToLobby);
                foreach (var toggle in new[] { popupManager.TourInfo.TgInfo, popupManager.TourInfo.TgPrize, popupManager.TourInfo.TgTable, popupManager.TourInfo.TgPlayer, popupManager.JackpotHistoryManager.TgRule })
                    toggle.SetIsOnWithoutNotify(false);
                Rows(popup);
            },
        };

        /// <summary>Builds the named scene's root objects (SceneManager's builder).</summary>
        public static void Build(string scene)
        {
            if (!_scenes.TryGetValue(scene, out var build)) throw new ArgumentException("No scene named " + scene);
            build();
        }

        private static GameObject Root(string name, Type component, Dictionary<string, int> lists = null, string[] inactive = null, string first = null)
        {
            var data = new Placeholder.Data();
            if (lists != null) data.Lists = lists;
            if (inactive != null) data.Inactive.AddRange(inactive);
            var root = Placeholder.Create(name, data);
            if (first != null) root.transform.Find(first);
            root.AddComponent(component);
            return root;
        }

        /// <summary>The own buttons and auto toggles, nested in their panels; the toggles start off.</summary>
        private static void Buttons(GameObject table)
        {
            Nest(table, "ButtonManager/PanelButton", "BtnAllin", "BtnBet", "BtnRaise", "BtnConfirm", "BtnCall", "BtnCheck", "BtnFold", "TxtCall");
            Nest(table, "ButtonManager/PanelAuto", "TgCall", "TgCheck", "TgFold", "TxtCallAuto");
            foreach (var toggle in table.transform.Find("ButtonManager/PanelAuto").GetComponentsInChildren<Toggle>(true)) toggle.SetIsOnWithoutNotify(false);
        }

        /// <summary>The art a table scene gives: the cards' winning border, the backs of the other
        /// seats' cards, the dealer mark and the turn timer.</summary>
        private static void TableArt(GameObject table, Sprite cardHide, GameObject dealerTemp, IEnumerable<(GameObject hide0, GameObject hide1, GameObject dealer, CardGameTimer timer)> seats)
        {
            foreach (var card in table.GetComponentsInChildren<PokerCard>(true)) Art(card.Border.gameObject, "Border");
            foreach (var seat in seats)
            {
                Art(seat.hide0, cardHide.name);
                Art(seat.hide1, cardHide.name);
                Art(seat.dealer, "Dealer");
                Art(seat.timer.ImgTimer.gameObject, "Timer");
            }
            Art(dealerTemp, "Dealer");
        }

        /// <summary>The lists' row height; their row templates are hidden.</summary>
        private static void Rows(GameObject root)
        {
            foreach (var list in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                var height = list.GetType().GetField("ElementHeight");
                if (height == null) continue;
                height.SetValue(list, 60f);
                ((Component)list.GetType().GetField("ElementTemp").GetValue(list)).gameObject.SetActive(false);
            }
        }

        /// <summary>The button at the path calls the action, as the scene wires it.</summary>
        private static void OnClick(GameObject root, string path, UnityAction action)
            => root.transform.Find(path).GetComponent<Button>().onClick.AddListener(action);

        /// <summary>Gives the object an image of the named art.</summary>
        private static void Art(GameObject go, string sprite)
        {
            go.GetComponent<Image>().sprite = Sprite.Create(new Texture2D(1, 1) { name = sprite }, default, default);
        }

        /// <summary>Puts the named children of the object at parent's level under parent, as the
        /// scene nests them.</summary>
        private static void Nest(GameObject root, string parent, params string[] children)
        {
            var to = root.transform.Find(parent);
            foreach (var child in children) to.parent.Find(child).SetParent(to, false);
        }
    }
}
