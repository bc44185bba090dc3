/*
 * Bundles the client's configuration: log level, the server address set, preset chat lines and
 * which poker rooms are enabled, all built with defaults in the constructor.
 */
using System.Collections.Generic;
using Common.Models.ConfigGame;

namespace Assets.Scripts.Configs
{
    public class GameConfig
    {
        public byte LogClientLevel = 5;

        public GameConfig()
        {
            // Building GameConfig also builds DomainConfig, which reads Application.version for
            // the bundle folder.
            DomainConfig = new DomainConfig();
            ChatConfig = new ChatConfig();

            // Every room starts enabled; the keys match the nine rooms in
            // DomainConfig.PokerHubUrl.
            PokerRoomConfig = new Dictionary<EPokerRoomType, bool>()
            {
                {EPokerRoomType.Room1, true},
                {EPokerRoomType.Room2, true},
                {EPokerRoomType.Room3, true},
                {EPokerRoomType.Room4, true},
                {EPokerRoomType.Room5, true},
                {EPokerRoomType.Room6, true},
                {EPokerRoomType.Room7, true},
                {EPokerRoomType.Room8, true},
                {EPokerRoomType.Room9, true},
            };
        }

        public DomainConfig DomainConfig { get; set; }

        /// <summary>
        /// The private setter means only this class replaces the chat config, though its dictionary
        /// contents stay mutable.
        /// </summary>
        public ChatConfig ChatConfig { get; private set; }

        public Dictionary<EPokerRoomType, bool> PokerRoomConfig { get; set; }
    }
}
