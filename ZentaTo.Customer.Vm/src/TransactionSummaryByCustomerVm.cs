/*
 * Extends TransactionSummaryResultVm with a status, a nullable location and card id, an
 * authorization, a date, an exchange, a decimal amount, a wallet flag, a reference and a voucher
 * flag.
 */
using ZentaTo.Shared.Vm;
using System;

namespace ZentaTo.Customer.Vm
{
    public class TransactionSummaryByCustomerVm : TransactionSummaryResultVm
    {
        public int Status { get; set; }
        public decimal? Lng { get; set; }
        public decimal? Lat { get; set; }        
        /// <summary>
        /// CardId is nullable, so a summary can carry no card at all.
        /// </summary>
        public int? CardId { get; set; }        
        public string Authorization { get; set; }
        public DateTime Date { get; set; }
        public ExchangeResultVm Exchange { get; set; }

        public decimal Amount { get; set; }

        public bool Wallet { get; set; }

        public string Ref { get; set; }
        public bool ShowVoucher { get; set; }
    }
}
