/*
 * Summarizes one lote: merchant code, terminal, lote number and date, transaction count and total
 * amount, plus store name and city. It holds no list of detail rows, so nothing here keeps
 * TransactionsNumber equal to any row count.
 */
using System;

namespace ZentaTo.Shared.Vm
{
    public class ConciliationHeader
    {
        public string MerchantCode { get; set; }

        public DateTime LoteDate { get; set; }

        public long LoteNumber { get; set; }

        public string TerminalId { get; set; }

        public long TransactionsNumber { get; set; }

        public decimal TotalAmount { get; set; }

        public string StoreName { get; set; }

        public string City { get; set; }
    }
}
