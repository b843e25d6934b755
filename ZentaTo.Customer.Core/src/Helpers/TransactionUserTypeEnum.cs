namespace ZentaTo.Customer.Core.Helpers
{
    /// <summary>
    /// Side of a P2P transaction; the values are the pay screen's actions (3 sends, 4 answers a
    /// request).
    /// </summary>
    public enum TransactionUserTypeEnum
    {
        Sender = 3,
        Receiver = 4
    }
}
