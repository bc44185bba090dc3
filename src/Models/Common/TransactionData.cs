/*
 * One row of an account transaction log with id, creation time, service name, amount, description
 * and balance. Amount and Balance are 64-bit values.
 */
using System;

namespace Assets.Scripts.Models.Common
{
    public class TransactionData
    {
        public long TransID { set; get; }
        public DateTime  CreatedTime { set; get; }
        public string ServiceName { set; get; }
        public long   Amount      { set; get; }
        public string Description { set; get; }
        public long   Balance     { set; get; }
    }
}
