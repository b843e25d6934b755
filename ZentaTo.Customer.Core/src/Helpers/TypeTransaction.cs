namespace ZentaTo.Customer.Core.Helpers
{
    /// <summary>
    /// Type of an item in the transaction history. Payment (1) matches PurchaseType's store charge,
    /// Split (8) the P2P request and Transference (14) the wallet transfer.
    /// </summary>
    public enum TypeTransaction
    {
        Payment = 1,
        Split = 8,
        Transference = 14,
        Link = 15,
        Circulate = 16
    }
}
