/*
 * Holds preset in-game chat lines grouped by game; each ChatConfig builds its own dictionary
 * through the field initializer.
 */
using System.Collections.Generic;
using Assets.Scripts.Models.Enums;

namespace Assets.Scripts.Configs
{
    public class ChatConfig
    {
        /// <summary>
        /// Only EGame.Poker has an entry, so the indexer throws KeyNotFoundException for any other
        /// game; TryGetValue or ContainsKey avoids that.
        /// </summary>
        public Dictionary<EGame, List<string>> ChatInGameContent = new Dictionary<EGame, List<string>>
        {
            {EGame.Poker, new List<string>{
                "Hellloooooo", "Quit đây",
                "Thank you vinamilk",
                "Sorry baby",
                "Nhanh lên ông ơi",
                "Xoắn gì, tố đi",
                "Bao nhiêu cũng chơi",
                "Quất thôi, sao phải xoắn",
                "Hết xiền rùi",
                "Hên vãi",
                "Quá nhọ",
                "Thêm tiền đi",
                "hihi!",
                "Hazzz!"
            }},
        };
    }
}
