namespace ZentaTo.Customer.Core.Helpers
{
    /// <summary>
    /// Status of a transaction as the server and the push messages report it.
    /// </summary>
    public enum TransactionStatusEnum
    {
        Pending = 1,
        Canceled = 2,
        Approved = 3
    }
}
