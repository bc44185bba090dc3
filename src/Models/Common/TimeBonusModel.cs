/*
 * Time-bonus reply holding the amount granted, the balance, a numeric status and the time of the
 * last bonus.
 */
using System;

namespace Assets.Scripts.Models.Common
{
    public class TimeBonusModel
    {
        public long Amount { get; set; }
        public long Balance { get; set; }
        public int ResponseStatus { get; set; }
        public DateTime LastTimeBonus { get; set; }
    }
}
