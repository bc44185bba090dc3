/*
 * Snapshot of activity for one game and stake: table and player counts identified by game id,
 * money type and minimum bet, stamped with the time of the last update.
 */
using System;
using Assets.Scripts.Models.Enums;

namespace Assets.Scripts.Models.Common
{
    public class GameCCUModel
    {
        public long MinBet { set; get; }

        public int GameId { set; get; }

        public EMoneyType MoneyType { set; get; }

        public int Tables { set; get; }

        public int Players { set; get; }

        public DateTime LastUpdate { set; get; }
    }
}
