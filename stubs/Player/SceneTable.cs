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
using UnityEngine;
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
                Nest(poker, "ButtonManager/PanelButton", "BtnAllin", "BtnBet", "BtnRaise", "BtnConfirm", "BtnCall", "BtnCheck", "BtnFold", "TxtCall");
                Nest(poker, "ButtonManager/PanelAuto", "TgCall", "TgCheck", "TgFold", "TxtCallAuto");
                foreach (var toggle in poker.transform.Find("ButtonManager/PanelAuto").GetComponentsInChildren<Toggle>(true)) toggle.SetIsOnWithoutNotify(false);
                manager.DailyRankManager.TgHistory.SetIsOnWithoutNotify(false);
                manager.JackpotHistoryManager.TgRule.SetIsOnWithoutNotify(false);
                // The art the scene gives: the cards' winning border, the backs of the other seats'
                // cards and the dealer mark.
                foreach (var card in poker.GetComponentsInChildren<PokerCard>(true)) Art(card.Border.gameObject, "Border");
                foreach (var seat in manager.PlayerManagers)
                {
                    Art(seat.CardPlayer.CardHide0, manager.CardHideSprite.name);
                    Art(seat.CardPlayer.CardHide1, manager.CardHideSprite.name);
                    Art(seat.ObjDealer, "Dealer");
                    Art(seat.Timer.ImgTimer.gameObject, "Timer");
                }
                Art(manager.DealerTemp, "Dealer");
                // The lists' row height; their row templates are hidden.
                foreach (var list in poker.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    var height = list.GetType().GetField("ElementHeight");
                    if (height == null) continue;
                    height.SetValue(list, 60f);
                    ((Component)list.GetType().GetField("ElementTemp").GetValue(list)).gameObject.SetActive(false);
                }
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
