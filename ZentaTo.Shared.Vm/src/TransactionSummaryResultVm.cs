/*
 * Defines transaction summary shapes: an abstract single-card summary with brand, card data,
 * deferral text and flags, and an abstract multi-transaction summary with a shared status,
 * authorization, date and reference over a list of per-card items. Each item repeats card fields
 * and adds its own amount, authorization, status and voucher and wallet flags.
 */
namespace ZentaTo.Shared.Vm
{
    /// <summary>
    /// Abstract, so results are built only through a subclass; Reversed, Test and Gift are false
    /// when not set.
    /// </summary>
    public abstract class TransactionSummaryResultVm
    {
        public string Brand { get; set; }

        public int BrandId { get; set; }

        public string Pan { get; set; }

        public int CardType { get; set; }

        public string Deferred { get; set; }

        public string Message { get; set; }

        public bool Reversed { get; set; }

        public bool Test { get; set; }

        public bool Gift { get; set; }
    }

    /// <summary>
    /// Status and Message describe the whole group, while each entry in Transactions carries its
    /// own Message and StatusId.
    /// </summary>
    public abstract class TransactionSummaryMultResultVm
    {
        public int Status { get; set; }

        public string Message { get; set; }

        public string Auth { get; set; }

        public System.DateTime Date { get; set; }

        /// <summary>
        /// Transactions is null, not an empty list, until assigned, so readers must check it before
        /// iterating.
        /// </summary>
        public System.Collections.Generic.List<TransactionSummaryMultItem> Transactions { get; set; }

        public bool Reversed { get; set; }

        public bool Gift { get; set; }

        public string Ref { get; set; }
    }

    public class TransactionSummaryMultItem
    {
        public long Id { get; set; }

        /// <summary>
        /// Amount is a string, so a total across items needs parsing first.
        /// </summary>
        public string Amount { get; set; }

        public string Auth { get; set; }

        public string Brand { get; set; }

        public int BrandId { get; set; }

        public string Pan { get; set; }

        public string Message { get; set; }

        public int CardType { get; set; }

        /// <summary>
        /// Indica sí la transacción fue enviada a la billetera
        /// </summary>
        public bool Wallet { get; set; }

        public bool ShowVoucher { get; set; }

        /// <summary>
        /// Two gift card flags are kept: IsZentaToGiftCard and GiftCard.
        /// </summary>
        public bool IsZentaToGiftCard { get; set; }

        public bool GiftCard { get; set; }

        /// <summary>
        /// StatusId belongs to the item alone; nothing here ties it to the group's Status.
        /// </summary>
        public int StatusId { get; set; }
    }
}
