/*
 * Record of one poker jackpot win: the winner's account, username and nickname; the room, game and
 * game type; the par value, prize and jackpot fund; the cards; and the creation time.
 */
using System;

namespace Assets.Scripts.Models.Poker
{
    public class PokerJackpotHistory
    {
        public long GameRoomID     { set; get; }
        public long AccountID      { set; get; }
        public string Username     { set; get; }
        public string Nickname     { set; get; }
        public int GameID          { set; get; }
        public string GameTypeName { set; get; }
        public int ParValue        { set; get; }
        public long PrizeValue     { set; get; }
        public long JackpotFund    { set; get; }
        /// <summary>
        /// CardData is a plain string, and this class does not parse it.
        /// </summary>
        public string CardData     { set; get; }
        public DateTime CreatedTime { set; get; }
    }
}
