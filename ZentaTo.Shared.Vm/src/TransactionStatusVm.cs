namespace ZentaTo.Shared.Vm
{
    /// <summary>
    /// Balance is held as a string, not a number.
    /// </summary>
    public class TransactionStatusVm
    {
        public long Id { get; set; }

        public int Status { get; set; }

        public string Message { get; set; }

        public string Balance { get; set; }

        /// <summary>
        /// Indica sí la transacción fue multicrédito
        /// </summary>
        public bool Multiple { get; set; }

        public bool ShowVoucher { get; set; }
    }
}
