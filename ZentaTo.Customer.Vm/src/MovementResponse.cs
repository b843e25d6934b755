/*
 * Plain settable record of one wallet movement: amount and balance, wallet and customer ids,
 * currency details, reference, creation time, customer name, alias, transaction codes, and a type
 * and status each held as text and as a code.
 */
namespace ZentaTo.Customer.Vm
{
    using System;

    public class MovementResponse
    {
        public decimal Amount { get; set; }
        public decimal Balance { get; set; }
        public int WalletId { get; set; }
        public int CustomerId { get; set; }
        /// <summary>
        /// CardBalanceHistoryId is a long, while the wallet and customer ids are int.
        /// </summary>
        public long CardBalanceHistoryId { get; set; }
        public string Symbol { get; set; }
        public string CurrencyIso { get; set; }
        public int Currency { get; set; }
        public string Reference { get; set; }
        public DateTime CreationDate { get; set; }
        public string Type { get; set; }
        public int TypeId { get; set; }
        public string CustomerName { get; set; }
        public string Alias { get; set; }
        public int TransactionType { get; set; }
        public int TransactionParentType { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// StatusId is nullable, so a movement may carry no status code, whereas TypeId defaults to
        /// zero.
        /// </summary>
        public int? StatusId { get; set; }
    }
}
