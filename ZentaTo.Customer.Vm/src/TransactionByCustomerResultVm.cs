using ZentaTo.Shared.Vm;

namespace ZentaTo.Customer.Vm
{
    /// <summary>
    /// Transaction row; Receiver tells which side of a transfer the customer was on.
    /// </summary>
    public class TransactionByCustomerResultVm : TransactionResultVm
    {
        /// <summary>
        /// es customer o receiver en una transferencia
        /// </summary>
        public bool Receiver { get; set; }

        /// <summary>
        /// icono de la categoria, Receiver
        /// </summary>
        public string CatImage { get; set; }

        /// <summary>
        /// Whether the client should show a voucher for this row.
        /// </summary>
        public bool ShowVoucher { get; set; }
    }
}
