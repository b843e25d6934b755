using System;

namespace ZentaTo.Shared.Vm
{
    /// <summary>
    /// Transaction row: amount, currency, date and the store or person it was with.
    /// </summary>
    public class TransactionResultVm
    {
        public long Id { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public DateTime Date { get; set; }
        public string Image { get; set; }
        public string Name { get; set; }
        public int Type { get; set; }
        public bool Test { get; set; }
        public string Reference { get; set; }
    }
}
