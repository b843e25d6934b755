/*
 * Describes one conciliation line: card and processor identifiers, the consumption date, voucher
 * and authorization numbers, and the amount split into tax, service, tip, interest, fixed and base
 * parts, with response, acquirer and status codes.
 */
using System;

namespace ZentaTo.Shared.Vm
{
    public class ConciliationDetailModel
    {
        public string CardNumber { get; set; }

        public string ProcessorCode { get; set; }

        public DateTime DateConsumption { get; set; }

        /// <summary>
        /// VoucherNumber is a long, so leading zeros are lost, while AuthorizationNumber is a
        /// string and keeps its text as given.
        /// </summary>
        public long VoucherNumber { get; set; }

        public string AuthorizationNumber { get; set; }

        /// <summary>
        /// All money fields are decimal, so sums of TotalAmount and its parts keep exact base-10
        /// values.
        /// </summary>
        public decimal TotalAmount { get; set; }

        public string PaymentType { get; set; }

        /// <summary>
        /// NumberQuota and NumberGraceMonth have no range check here; both are zero when not set.
        /// </summary>
        public int NumberQuota { get; set; }

        public int NumberGraceMonth { get; set; }

        public decimal Iva { get; set; }

        public decimal Service { get; set; }

        public decimal Tip { get; set; }

        public decimal Interest { get; set; }

        public decimal FixedAmount { get; set; }

        public decimal BaseAmountWithIva { get; set; }

        public decimal BaseAmountWithoutIva { get; set; }

        public string ResponseCode { get; set; }

        public string AcquirerCode { get; set; }

        public string TransactionStatus { get; set; }
    }
}
