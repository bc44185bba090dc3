/*
 * One page of TransactionData rows together with its type, page number and page size. Data is null
 * rather than empty if nothing assigns it.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Models.Common
{
    public class TransactionResponse
    {
        public int          Type     { set; get; }
        public int          Page     { set; get; }
        public int          PageSize { set; get; }
        public List<TransactionData> Data { set; get; }
    }
}
